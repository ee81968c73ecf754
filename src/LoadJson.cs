/*
 * Loads local content: JSON text assets from a single asset bundle file, "data.data", that is
 * opened once and cached, and images from the Image folder under ResourceURL.DataPath. Images are
 * either read synchronously into a new Texture2D or fetched by a WWW coroutine, hosted on
 * Main.Instance, into a RawImage. LoadJsonFromFile calls LoadBaseData itself, so the bundle is
 * opened lazily on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Collections.Generic;
using System.Collections;

[Serializable]
public class LoadJson
{
    public const bool canupdate = true;
    /// <summary>
    /// Shared by every LoadJsonFromFile call; it stays null until LoadBaseData has run.
    /// </summary>
    public static AssetBundle myLoadedAssetBundle;
    public static string PathPreFix
    {
        // A jar URL pointing at the assets folder inside the archive at Application.dataPath.
        get { return "jar:file:///" + Application.dataPath + "!/assets"; }
    }
    //提取数据文件
    public static bool inited = false;
    public static void LoadBaseData()
    {
        // inited becomes true whether or not the bundle loaded, so later calls never try the load
        // again.
        if (!inited)
        {
            // A copy in DataPath takes precedence; the StreamingAssets copy is used only when that
            // file is absent.
            string path = ResourceURL.DataPath + "data.data";
            if (!File.Exists(path))
            {
                Debug.Log("找不到新数据");
                path = Application.streamingAssetsPath + "/data.data";
            }
            myLoadedAssetBundle = AssetBundle.LoadFromFile(path);
            inited = true;
        }

    }
    /// <summary>
    /// 根据名字加载图片
    /// </summary>
    public static Texture2D LoadTexture(string name)
    {
        Debug.Log("加载图片" + name);
        return LoadFromFile(name);
    }
    /// <summary>
    /// 一图一材质
    /// </summary>
    public static void LoadTexture(string name, RawImage rawimage, Action callback = null)
    {
        string path = ResourceURL.DataPath + "Image/";
        String url = path + name;
        // A name without a dot gets ".png" appended, so "logo" becomes ".../Image/logo.png" while
        // "logo.jpg" is left unchanged.
        if (!name.Contains("."))
        {
            url += ".png";
        }
        // A static class cannot run coroutines, so the Main singleton hosts this one.
        Main.Instance.StartCoroutine(Load(url, rawimage, callback));
    }
    /// <summary>
    /// 加载图片
    /// </summary>
    static IEnumerator Load(String url, RawImage rawimage, Action callback)
    {
        //通过要加载的URL传建WWW对象
        if (Application.platform == RuntimePlatform.Android) {
            url = "file://" + url;
        }else {
            url = "file:/" + url;
        }
        WWW www = new WWW(url);
        yield return www;//等待www加载完成，加载协同才会继执行，否则就会向下执行
        // On error the tip is shown and the callback is not invoked.
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            Texture2D texture2d = www.texture;
            rawimage.texture = texture2d;
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            Tips.Show(www.error);
            Debug.LogError(www.error);
        }
    }

    /// <summary>
    /// Returns null when the file is missing. The texture starts at 1x1 and LoadImage replaces it
    /// with the decoded image's size, applying the same ".png" rule as the RawImage overload.
    /// </summary>
    public static Texture2D LoadFromFile(String path)
    {
        string texpath = ResourceURL.DataPath + "Image/";
        Texture2D texture = new Texture2D(1, 1);
        if (path.Contains("."))
        {
            if (!File.Exists(texpath + path)) {

                return null;
            }
            texture.LoadImage(ReadPNG(texpath + path));
        }
        else {
            if (!File.Exists(texpath + path+ ".png"))
            {
                return null;
            }
            texture.LoadImage(ReadPNG(texpath + path + ".png"));
        }

        return texture;
    }

    /// <summary>
    /// 读取png
    /// </summary>
    private static byte[] ReadPNG(string path)
    {
        // Reads the whole file into memory in one Read; the length is cast to int.
        FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);

        fileStream.Seek(0, SeekOrigin.Begin);

        byte[] bytes = new byte[fileStream.Length];

        fileStream.Read(bytes, 0, (int)fileStream.Length);

        fileStream.Close();

        fileStream.Dispose();

        return bytes;
    }
    /// <summary>
    /// 读取SD卡里的json文件
    /// </summary>
    public static T LoadJsonFromFile<T>(string path)
    {
        Debug.Log("path====================" + path);
        // Opens the bundle if this is the first call.
        LoadBaseData();
        TextAsset textAsset = myLoadedAssetBundle.LoadAsset<TextAsset>(path);
        // Returns default(T), which is null for reference types, when the asset is missing or its
        // text is empty.
        if (textAsset != null && textAsset.text.Length > 0)
        {
            return JsonUtility.FromJson<T>(textAsset.text);
        }
        return default(T);
    }
}
