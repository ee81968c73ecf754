/*
 * Static helpers: a coroutine that forces a ContentSizeFitter to recompute its size, a formatter
 * that turns seconds into "m:ss", and an MD5 digest of a file rendered as lowercase hex.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System.Security.Cryptography;

public class SelfAdaptionTools : MonoBehaviour
{

    /// <summary>
    /// Waits one fixed update, then switches the fitter off and on so it re-measures the changed
    /// content. obj must carry a ContentSizeFitter.
    /// </summary>
    public static IEnumerator UpdateSizeFitter(GameObject obj)
    {
        yield return new WaitForFixedUpdate();
        obj.GetComponent<ContentSizeFitter>().enabled = false;
        obj.GetComponent<ContentSizeFitter>().enabled = true;
    }
    /// <summary>
    /// 时间转换
    /// </summary>
    public static string GetTimeStr(float times)
    {
        // The fraction is dropped first, so 125.7 becomes 125 and then "2:05". Minutes are neither
        // padded nor capped, so 3700 gives "61:40".
        int minute = (int)times / 60;
        int seconds = (int)times  % 60;
        string minuteStr = minute.ToString();
        string secondStr = seconds.ToString();
        if (seconds < 10)
        {
            secondStr = "0"+seconds;
            
        }
        return minuteStr+":"+secondStr;
        
    }
    /// <summary>
    /// 文件的MD5验证
    /// </summary>
    public static string Md5file(string file)//文件的MD5计算
    {
        try
        {
            FileStream fs = new FileStream(file, FileMode.Open);
            System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(fs);
            fs.Close();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, giving a 32-character string.
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (System.Exception)
        {
            // Any failure, such as a missing or locked file, yields an empty string instead of an
            // exception.
            return string.Empty;
        }

    }
}
