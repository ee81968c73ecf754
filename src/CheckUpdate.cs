/*
 * Checks a remote version file against a local one, then takes one of three paths: it offers a
 * full package update, downloads changed data files, or closes the form and goes on to auto-login.
 * Check builds the form, sets the static Instance and loads the local Version1.txt. The
 * OnLoadVersion coroutine then fetches the remote copy, compares the parsed versions and picks a
 * path. DownLoadData queues files whose MD5 differs, and DownloadList fetches them.
 * DownloadFunction fetches a whole package and, on Android, installs it. The state field drives
 * the status text: check animates dots, load mirrors speedstr, and inited stops both.
 */
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;
using System.Collections;
using System.Net;
using System.IO;
using Diagnostics = System.Diagnostics;
using System.Collections.Generic;
using DG.Tweening;

public class CheckUpdate : MonoBehaviour
{
    /// <summary>
    /// Label found as the child "loadinfo" in Check. SetLoadInfo, SetLoadSpeed and DownloadList all
    /// write to it.
    /// </summary>
    public Text loadinfo;
    public Text versiontext;
    bool Inited;
    /// <summary>
    /// Status-text coroutines loop only while this holds their value, so setting it to inited ends
    /// whichever one is running.
    /// </summary>
    CheckUpdateState state;
    /// <summary>
    /// Base URL that all remote names are appended to: Version1.txt, the package file, and
    /// "resource/" plus each data file.
    /// </summary>
    public static string WebUrl = "http://www.updates.example/versionServer/pages/download/download.action?fileName=/caocao/";
    /// <summary>
    /// Package name taken from the remote Packagename when a newer version is found. DownLoad and
    /// ExitAndInstall build their URL and path from it, so that comparison must run first.
    /// </summary>
    static string currDownFile = string.Empty;
    static float version = 0f;
    public static string versionmsg = string.Empty;
    /// <summary>
    /// Assigned by Check. Show, OnLoadVersion, DownLoadData and OnOpenStore all dereference it, so
    /// Check must run before any of them.
    /// </summary>
    public static CheckUpdate Instance;
    public static bool showtips = false;
    /// <summary>
    /// Registers for updateCompleted, then starts the package download at once on LAN/Wi-Fi, or
    /// asks first on mobile data. Declining closes the form and continues to auto-login. On any
    /// other reachability only the listener is registered.
    /// </summary>
    public static void Show()
    {
		EventDispatcher.Instance ().RegistEventListener (ServerEventName.updateCompleted.ToString (), UpdateComp);
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			Instance.state = CheckUpdateState.load;
			Instance.DownLoad ();
		}
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			Dialog.Choose ("当前使用移动网络\n是否进行更新", () => {
				Instance.state = CheckUpdateState.load;
				Instance.DownLoad ();
			}, () => {
				Instance.CloseUpdate ();
			});
		}
    }

	/// <summary>
	/// Unregisters itself so one completion gives one prompt. It then removes the form and offers
	/// to install the downloaded package and quit.
	/// </summary>
	public static void UpdateComp(EventBase eb)
	{
		EventDispatcher.Instance().UnregistEventListener(ServerEventName.updateCompleted.ToString(), UpdateComp);
		Destroy(Instance.gameObject);
		Dialog.Choose("是否退出并更新版本？", () => {
			ExitAndInstall();
		}, null);
	}

	public static void ExitAndInstall()
	{
		// Same location DownloadFunction moves the finished package to: DataPath plus
		// currDownFile.
		InstallAPK(ResourceURL.DataPath + currDownFile);
		Application.Quit();
	}

	/// <summary>
	/// Progress display runs on this form. The download itself runs on Main.Instance, so destroying
	/// this object stops the display but not the transfer.
	/// </summary>
	public void DownLoad()
	{
		StartCoroutine (SetLoadSpeed());
		Main.Instance.StartCoroutine (DownloadFunction (WebUrl + currDownFile, currDownFile));
	}

	

    /// <summary>
    /// With no LAN or mobile network the check is skipped and auto-login starts at once.
    /// </summary>
    public static void Check(bool show = false)
    {
        showtips = show;
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            GameObject go = UIBase.Show("UpdateForm");			
			go.GetComponent<RectTransform> ().localPosition = Vector3.zero;
			go.GetComponent<RectTransform> ().sizeDelta = Vector2.zero;
			Instance = go.AddComponent<CheckUpdate>();
			Instance.loadinfo = go.transform.Find ("loadinfo").GetComponent<Text> ();
			Instance.loadinfo.text = "检测版本信息";
			Instance.state = CheckUpdateState.check;
			// Dot animation runs while state is check. OnLoadVersion sets load, which ends it.
			Instance.StartCoroutine (Instance.SetLoadInfo ());
			Instance.versiontext = go.transform.Find ("version").GetComponent<Text> ();
			Debug.Log(ResourceURL.PathPreFix + "/Version.txt");
			// Loads the local version file through the platform loader. OnLoadVersion(WWW, object)
			// receives it as the old version.
			AssetBundleLoader.LoadPlatformRS(ResourceURL.PathPreFix + "/Version1.txt" , OnLoadVersion , null);
        }
		else
		{

			AppManager.instance.AutoLogin();
		}

    }

	/// <summary>
	/// True when the file is in the pending list that DownLoadData last filled.
	/// </summary>
	bool IsDownOK(string file)
	{
		return downloadFiles.Contains (file);
	}

	IEnumerator LoadText(string url)
	{
		WWW www = new WWW (url);
		yield return www;
		if (www.error != null)
			StartCoroutine (OnLoadVersion (www));

	}

	/// <summary>
	/// Loader callback. Records the start time for the 10-second timeout, then runs the comparison
	/// on Main.Instance.
	/// </summary>
	public static void OnLoadVersion(WWW www , object userdata)
	{
		Debug.Log (  "OnLoadVersion");
		timeout = Time.realtimeSinceStartup;
		Main.Instance.StartCoroutine (OnLoadVersion (www));
	}

	/// <summary>
	/// realtimeSinceStartup when the remote check began.
	/// </summary>
	static float timeout = 0f;
	/// <summary>
	/// Compares the local version text with the remote one and decides between store update, data
	/// update or closing.
	/// </summary>
	static IEnumerator OnLoadVersion(WWW oldwww)
	{
		Instance.state = CheckUpdateState.load;
		WWW newwww = new WWW (WebUrl + "Version1.txt");
		// Polls on each fixed update. If started at t=3.0, it gives up once the request is still
		// pending after t=13.0.
		while (!newwww.isDone) {
			yield return new WaitForFixedUpdate ();
			if ( Time.realtimeSinceStartup - timeout > 10f )
			{
				Instance.state = CheckUpdateState.inited;
				Instance.SetLoadInfo ("无法连接服务器");
				yield return new WaitForSeconds (1);
				Instance.CloseUpdate ();
				yield break;
			}
		}
		// Failed remote request ends the same way as the timeout: a message, one second, then
		// close.
		if (newwww.error != null)
		{
			Instance.state = CheckUpdateState.inited;
			Instance.SetLoadInfo ("无法连接服务器");
			yield return new WaitForSeconds (1);
			Instance.CloseUpdate ();
			yield break;
		}

		// Defaults stay in place if parsing throws, leaving Version empty so it parses as 0 below.
		VersionData newVersion = new VersionData ();
		VersionData oldVersion = new VersionData ();
		Debug.Log ("oldwww.text=" + oldwww.text);
		Debug.Log ("newwww.text=" + newwww.text);
		try
		{
			oldVersion = JsonUtility.FromJson<VersionData> (oldwww.text);
		}
		catch 
		{
			Debug.Log ("旧版本信息错误");
		}
		try
		{
			newVersion = JsonUtility.FromJson<VersionData> (newwww.text);
		}
		catch
		{
			Debug.Log ("新版本信息错误");
		}

		versionmsg = newVersion.VersionInfo;
		// Missing or unparsable versions count as 0. Old "1.2" against a broken remote gives 1.2 <
		// 0, false, so only the data check runs.
		float oldversion = 0f;
		float newversion = 0f;
		if ( !string.IsNullOrEmpty( oldVersion.Version ))
		{
			float.TryParse (oldVersion.Version.Trim (), out oldversion);
		}
		if ( !string.IsNullOrEmpty( newVersion.Version ))
		{
			float.TryParse (newVersion.Version.Trim (), out newversion);
		}
		// Labels show the local version as a float, so "1.20" shows as "V1.2".
		foreach (Text text in LoginContorller.versionlist)
		{
			text.text = "V" + oldversion.ToString ();
		}

		// Compared as floats, not strings: "1.10" equals "1.1", and "1.9" counts as newer than
		// "1.10".
		if (oldversion < newversion) {
			currDownFile = newVersion.Packagename;
			string url = WebUrl + newVersion.Packagename;
			// Equal Trigger values give a choice: confirm opens the store, decline falls back to a
			// data update. Different values allow only the store.
			if( oldVersion.Trigger == newVersion.Trigger )
			{
				Dialog.Choose ("发现最新版本\n是否进行更新", () => {
					OnOpenStore();
				}, () => {
					if (!DownLoadData (newVersion.Files)) {
						Instance.state = CheckUpdateState.inited;
						Instance.CloseUpdate ();
					}
				});
			}else{
				Dialog.Message("当前版本已经无法使用，请更新",() => {
					OnOpenStore();
				});
			}
		}else if (!DownLoadData (newVersion.Files)) {
			Instance.state = CheckUpdateState.inited;
			Instance.SetLoadInfo ("当前为最新版本");
			yield return new WaitForSeconds (1);
			Instance.CloseUpdate ();
		}
	}

	/// <summary>
	/// Each entry is "relativePath|md5". Files whose local MD5 differs from the remote one are
	/// queued. Returns true and starts DownloadList when at least one is queued; otherwise callers
	/// close the form themselves.
	/// </summary>
	public static bool DownLoadData(List<string> files)
	{
		// Cleared so each call replaces, rather than extends, the pending list.
		Instance.downloadFiles.Clear ();

		foreach(string f in files)
		{
			string[] info = f.Split ('|');
			string file = info [0];
			// Paths with a ".." segment are skipped, not downloaded.
			if (!IsDataRelativeName (file))
			{
				Debug.Log ("skip file=" + file);
				continue;
			}

			// Creates the parent folder first: "cfg/items.json" creates DataPath + "cfg".
			if (file.Contains ("/"))
			{
				string folder = file.Substring (0,file.LastIndexOf("/"));
				Debug.Log ("folder=" + folder + "f=" + file);
				if (!Directory.Exists (ResourceURL.DataPath + folder))
				{
					Directory.CreateDirectory (ResourceURL.DataPath + folder);

				}
			}
			string curpath = (ResourceURL.DataPath + file).Trim () ;
			
			string remoteMd5 = info [1].Trim();
			string localMd5 = SelfAdaptionTools.Md5file (curpath);
			Debug.Log ("remoteMd5=" + remoteMd5 + ",localMd5=" + localMd5);
			// Equals is ordinal, so the hashes must match exactly, including letter case, or the
			// file is queued.
			if (!remoteMd5.Equals (localMd5)) {
				Instance.downloadFiles.Add (file);
			}
		}
		if (Instance.downloadFiles.Count > 0) {
			Debug.Log ("需要更新数据");
			Instance.StartCoroutine(Instance.DownloadList(Instance.downloadFiles));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shared exit for every path that does not end in installing: removes the form and continues
	/// to auto-login.
	/// </summary>
	void CloseUpdate()
	{
		Destroy (this.gameObject);
		AppManager.instance.AutoLogin();
	}

	/// <summary>
	/// Splits on both separators and rejects any segment equal to ".." after trimming, so "a/../b"
	/// and "a\ ..\b" both fail. Null or empty names pass.
	/// </summary>
	static bool IsDataRelativeName(string name)
	{
		if (string.IsNullOrEmpty (name))
			return true;
		foreach (string part in name.Split ('/', '\\'))
		{
			if (part.Trim () == "..")
				return false;
		}
		return true;
	}

    void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        // Bytes are shown in MiB with two decimals: 3,145,728 bytes shows as "3.00".
        speedstr = "文件更新中\n进度：" + e.ProgressPercentage + "%" + "\n已下载：" + (e.BytesReceived * 1.0 / 1024 / 1024).ToString("0.00") + "M";
        // Only when every expected byte has arrived does it reset the stopwatch and announce
        // updateCompleted.
        if (e.BytesReceived == e.TotalBytesToReceive)
        {
            sw.Reset();
			speedstr = "下载完成";
            EventDispatcher.Instance().DispatchEvent(ServerEventName.updateCompleted.ToString(), string.Empty);
        }
    }

	Diagnostics.Stopwatch sw = new Diagnostics.Stopwatch ();
	/// <summary>
	/// Shared progress text: download coroutines write it and SetLoadSpeed copies it to the label
	/// on each fixed update.
	/// </summary>
	string speedstr = "开始更新文件";
	List<string> downloadFiles = new List<string> ();
	/// <summary>
	/// Waits one second, then cycles one to four dots every half second until state leaves check.
	/// </summary>
	IEnumerator SetLoadInfo()
	{
		Text txt = loadinfo;
		int count = 0;
		yield return new WaitForSeconds (1);
		while( state == CheckUpdateState.check ){
			if ( count == 0 )
			{
				txt.text = "检测版本信息.";
				count ++;
			}
			else if ( count == 1 )
			{
				txt.text = "检测版本信息..";
				count ++;
			}
			else if ( count == 2 )
			{
				txt.text = "检测版本信息...";
				count ++;
			}
			else{
				txt.text = "检测版本信息....";
				count = 0;
			}
			yield return new WaitForSeconds (0.5f);
		}
	}

	/// <summary>
	/// Started by both DownLoad and DownloadList, and stopped when either sets state to inited or
	/// the form is destroyed.
	/// </summary>
	IEnumerator SetLoadSpeed()
	{
		Text txt = loadinfo;
		while( state == CheckUpdateState.load ){
			txt.text = speedstr;
			yield return new WaitForFixedUpdate ();
		}
	}

	public void SetLoadInfo(string msg)
	{
		loadinfo.text = msg;
	}

	/// <summary>
	/// Streams the package into a temporary file, then moves it to DataPath plus saveFile,
	/// announces completion, and installs on Android.
	/// </summary>
	IEnumerator DownloadFunction(string uri, string saveFile)
	{
		if (!IsDataRelativeName (saveFile))
		{
			state = CheckUpdateState.inited;
			CloseUpdate ();
			yield break;
		}
		string strTmpFile = ResourceURL.DataPath + "/downloading.srt";
		// Old temp file is deleted so OpenOrCreate starts from an empty file and fs.Length
		// reflects only this download.
		if (File.Exists (strTmpFile)) {
			File.Delete (strTmpFile);
		}
		if (!Directory.Exists (ResourceURL.DataPath)) {
			Directory.CreateDirectory (ResourceURL.DataPath);
		}
			
		request = (HttpWebRequest)WebRequest.CreateDefault (new System.Uri (uri));
		request.Timeout = 5000;

		// First response is used only for ContentLength; a second GetResponse below fetches the
		// body.
		long countLength = request.GetResponse ().ContentLength;
		Debug.Log ("countLength=" + countLength);
		long lStartPos = 0;
		FileStream fs = new FileStream (strTmpFile, FileMode.OpenOrCreate);
		if (lStartPos > 0)
		{
			request.AddRange ((int)lStartPos);
			print (lStartPos);
		}
		WebResponse res = request.GetResponse ();
		Stream ns = res.GetResponseStream ();

		// Reads up to 8 MiB per chunk and yields one frame per chunk, so the label can update
		// between chunks.
		int len = 8*1024*1024;
		byte[] nbytes = new byte[len];
		int nReadSize = ns.Read (nbytes, 0, len);

		// For 20,971,520 bytes the total is 20.0 MiB; after 5,242,880 bytes are written, the text
		// shows "25.0%".
		double dTotalLength = countLength*1.0 / (1024*1024);
		while (nReadSize > 0) 
		{
			fs.Write (nbytes, 0, nReadSize);
			nReadSize = ns.Read (nbytes, 0, len);
			double dDownloadedLength = fs.Length * 1.0 / (1024 * 1024);
			speedstr = "文件更新中\n进度：" + (dDownloadedLength * 100.0 / dTotalLength).ToString ("0.0") + "%" + "\n已下载：" + dDownloadedLength.ToString ("0.00") + "M";
			yield return false;
		}

		ns.Close ();
		fs.Close ();

		FileInfo fi = new FileInfo (strTmpFile);
		// FileInfo.MoveTo throws if the destination exists, so any earlier copy is removed first.
		if (File.Exists (ResourceURL.DataPath + saveFile))
		{
			File.Delete (ResourceURL.DataPath + saveFile);
		}
		fi.MoveTo (ResourceURL.DataPath + saveFile);
		File.Delete (strTmpFile);

		speedstr = "下载完成";
		yield return new WaitForSeconds (1);
		// Triggers UpdateComp if Show registered it. On Android it also installs directly and
		// quits; elsewhere the form is removed after three seconds.
		EventDispatcher.Instance().DispatchEvent(ServerEventName.updateCompleted.ToString(), string.Empty);
		if (Application.platform == RuntimePlatform.Android) {
			InstallAPK (ResourceURL.DataPath + saveFile);
			Application.Quit ();
		} else {
			Destroy (this.gameObject , 3f);
		}
	}

	/// <summary>
	/// Fetches queued data files one by one from WebUrl + "resource/", reusing one temp file, and
	/// replaces each file under DataPath.
	/// </summary>
	IEnumerator DownloadList(List<string> urilist)
	{
		string strTmpFile = ResourceURL.DataPath + "downloading.srt";
		if (File.Exists (strTmpFile))
		{
			File.Delete (strTmpFile);
		}

		StartCoroutine (SetLoadSpeed());

		int index = 1;
		foreach (string file in urilist)
		{
			
			string uri = WebUrl + "resource/" + file;
			Debug.Log ("uri=" + uri);
			request = (HttpWebRequest)WebRequest.CreateDefault (new System.Uri (uri));
			request.Timeout = 5000;
			long countLength = request.GetResponse ().ContentLength;
			long lStartPos = 0;
			FileStream fs = new FileStream (strTmpFile, FileMode.OpenOrCreate);
			if (lStartPos > 0)
			{
				request.AddRange ((int)lStartPos);
				print (lStartPos);
			}
			WebResponse res = request.GetResponse ();
			Stream ns = res.GetResponseStream ();

			int len = 8*1024*1024;
			byte[] nbytes = new byte[len];
			int nReadSize = ns.Read (nbytes, 0, len);
			while (nReadSize > 0) 
			{
				fs.Write (nbytes, 0, nReadSize);
				nReadSize = ns.Read (nbytes, 0, len);
				// Counter is 1-based, showing "2/5" while the second of five files downloads.
				speedstr = string.Format ("数据更新中 {0}/{1}", index, urilist.Count);
				yield return false;
			}
			ns.Close ();
			fs.Close ();
			Debug.Log(file + "下载完成");

			FileInfo fi = new FileInfo (strTmpFile);
			if (File.Exists (ResourceURL.DataPath + file))
			{
				File.Delete (ResourceURL.DataPath + file);
			}
			fi.MoveTo (ResourceURL.DataPath + file);
			File.Delete (strTmpFile);
			index ++;
		}
		// Setting inited ends SetLoadSpeed. LoadJson.inited is cleared, then the form closes and
		// NewMessage is shown.
		state = CheckUpdateState.inited;
		LoadJson.inited = false;
		speedstr = "数据已更新";
		loadinfo.text = speedstr;
		yield return new WaitForSeconds (1);

		CloseUpdate();
		NewMessage.Show();
	}    

    /// <summary>
    /// Builds an ACTION_VIEW intent with the file URI and the APK MIME type, aimed at the package
    /// installer activity, and starts it from Unity's current activity. Any exception makes it
    /// return false.
    /// </summary>
    public static bool InstallAPK(string path)
    {
        try
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            string ACTION_VIEW = intentClass.GetStatic<string>("ACTION_VIEW");
            int FLAG_ACTIVITY_NEW_TASK = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");

            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", ACTION_VIEW);
            AndroidJavaObject file = new AndroidJavaObject("java.io.File", path);
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("fromFile", file);
            intent.Call<AndroidJavaObject>("setDataAndType", uri, "application/vnd.android.package-archive");
            intent.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_NEW_TASK);
            intent.Call<AndroidJavaObject>("setClassName", "com.android.packageinstaller", "com.android.packageinstaller.PackageInstallerActivity");

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            
            currentActivity.Call("startActivity", intent);
            
            return true;
        }
        catch (System.Exception)
        {
            return false;
        }
    }
    /// <summary>
    /// 直接根据包名打开第三方app
    /// </summary>
    /// <param name="pkgName">App的包名</param>
    static void openPackage(string pkgName)
    {
        // The using blocks release each Java reference. If the package has no launch intent,
        // nothing is started.
        using (var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager"))
                {
                    using (var intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", pkgName))
                    {
                        if (intent != null)
                        {
                            currentActivity.Call("startActivity", intent);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads Build.BRAND and maps it to a store package. If the result is empty, it falls back to
    /// Show() and the in-app package download. Otherwise it removes the form and opens the store
    /// page.
    /// </summary>
    public static void OnOpenStore()
    {
        AndroidJavaClass build = new AndroidJavaClass("android.os.Build");
        string brand = build.GetStatic<string>("BRAND");

        string market = string.Empty;
        // String switch matches exactly and is case-sensitive, so a brand must equal one of these
        // labels character for character.
        switch (brand)
        {
            case "360手机助手":
                market = "com.qihoo.appstore";
                break;
            case "百度手机助手":
                market = "com.baidu.appsearch";
                break;
            case "小米应用商店":
            case "xiaomi":
                market = "com.xiaomi.market";
                break;
            case "华为应用市场":
            case "HUAWEI":
                market = "com.huawei.appmarket";
                break;
            case "OPPO应用商店":
            case "OPPO":
                market = "com.oppo.market";
                break;
            case "安智市场":
                market = "com.hiapk.marketpho";
                break;
            case "豌豆荚":
                market = "com.wandoujia.phoenix2";
                break;
            case "PP助手":
                market = "com.pp.assistant";
                break;
            case "VIVO应用商店":
            case "vivo":
                market = "com.bbk.appstore";
                break;
            case "魅族应用中心":
            case "Meizu":
                market = "com.meizu.mstore.permission.appdownload";
                break;
            case "搜狗手机助手":
                market = "com.sogou.androidtool";
                break;
            case "中兴":
            case "ZTE":
                market = string.Empty;
                break;
            case "金立":
            case "GIONEE":
                market = "com.gionee.aora.market";
                break;
            case "酷派":
            case "Coolpad":
                market = string.Empty;
                break;
            case "锤子":
            case "SMARTISAN":
                market = string.Empty;
                break;
            case "三星":
            case "samsung":
                market = string.Empty;
                break;
            case "E派":
            case "Q_Note":
                market = string.Empty;
                break;
            case "一加":
            case "OnePlus":
                market = string.Empty;
                break;
            case "努比亚":
            case "nubia":
                market = string.Empty;
                break;
            case "联想":
            case "lenovo":
                market = string.Empty;
                break;
            case "华硕":
            case "asus":
                market = string.Empty;
                break;
            case "纽曼":
            case "Newman":
                market = string.Empty;
                break;
            case "朵唯":
            case "DOOV":
                market = string.Empty;
                break;
            case "HTC":
            case "htc":
                market = string.Empty;
                break;
            case "索尼":
            case "Sony":
                market = string.Empty;
                break;
            case "LG":
            case "lge":
                market = string.Empty;
                break;
            case "CMCC":
            case "美琦MIKI":
                market = string.Empty;
                break;
            case "motorola":
            case "摩托罗拉":
                market = string.Empty;
                break;
            default:
                market = string.Empty;
                break;
        }
        
        if(!string.IsNullOrEmpty(market))
        {
			Destroy (Instance.gameObject);
            RateToOther("com.mibezo.caocao", market);
		}
		else{
			CheckUpdate.Show ();
		}
    }

    public static void RateToOther(string appPkg, string marketPkg)
    {
        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
            intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_VIEW"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=" + appPkg);
            intent.Call<AndroidJavaObject>("setData", uri);
            intent.Call<AndroidJavaObject>("setPackage", marketPkg);
            
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intent);
        }
    }

    // Use this for initialization
    void Start()
    {        

    }

	/// <summary>
	/// Shared by DownloadFunction and DownloadList, each assigning a new request per file.
	/// </summary>
	HttpWebRequest request;
    
    // Update is called once per frame
	void Update ()
    {
	}
}
