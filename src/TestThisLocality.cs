/*
 * Keeps login details as strings in Unity PlayerPrefs under the key constants below, writing them
 * to disk on every save.
 */
using UnityEngine;

//记录保存的账号
public class TestThisLocality
{
    public static readonly string zhanghao = "保存的账号";
    public static readonly string Phone = "Phone";
    public static readonly string QQ = "QQ";
    public static readonly string WeChat= "WeChat";
    public static readonly string userID = "userID";
    public static string loginType = "LoginType";
    public static readonly string UserData = "UserData";

	public static void Save(string k, string v)
	{
		PlayerPrefs.SetString (k, v);
		// Writing to disk at once keeps the value even if the app is killed afterwards.
		PlayerPrefs.Save ();
	}

	public static string Get(string k)
	{
		return PlayerPrefs.GetString (k);
	}

	public static bool HasKey(string k)
	{
		return PlayerPrefs.HasKey (k);
	}
}
