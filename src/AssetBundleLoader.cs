using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleLoader : MonoBehaviour
{
    private static AssetBundleLoader _instance = null;
        
    /// <summary>
    /// Lazily finds an existing component in the scene and never creates one, so every static
    /// helper below needs an AssetBundleLoader in the scene; otherwise Instance is null and the
    /// call throws.
    /// </summary>
    public static AssetBundleLoader Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(AssetBundleLoader)) as AssetBundleLoader;
            }
            
            return _instance;
        }
    }

    /// <summary>
    /// Each userdata argument is handed back untouched to its delegate, so callers can carry
    /// context through a load.
    /// </summary>
    public delegate void CallbackDel(WWW www, object userdata);
    public delegate void FinishDel(List<string> urls, object userdata);
    public delegate void LevelFinishDel(AsyncOperation async, object userdata);
    public delegate void LoadingBarDel(AsyncOperation async, object userdata);
    public delegate void WaitDel(object userdata);

    public void LoadAssetBundle(string url, CallbackDel callback, object userdata)
    {
        StartCoroutine(LoadAssetBundleImpl(url, callback, userdata));
    }
    
    //使用AssetBundle.CreateFromFile或者AssetBundle.CreateFromMemory是同步调用，建议使用www获取本地的AssetBundle对象，文件数据在www的缓存中
    //MemoryCache遵循LRU(Least Recently Used，最近最久未使用算法)
    private IEnumerator LoadAssetBundleImpl(string url, CallbackDel callback, object userdata)
    {
        // Encodes spaces so that paths containing them form valid URLs; all other characters are
        // left as they are.
        url = url.Replace(" ", "%20");
        Debug.Log("url=" + url);
        WWW www = new WWW(url);
        // Suspends until the download ends, so the callback runs on a later frame than the call
        // that started the load.
        yield return www;
        // On error the callback is never invoked, and the log is the only sign of failure.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(string.Format("{0}: {1}", www.error, url));
            yield return null;
        }
        else
        {
            if (callback != null)
            {
                callback(www, userdata);
            }
            // Unload(false) frees the bundle but keeps assets already loaded from it, so the
            // callback must load every asset it needs before it returns.
            if (www.assetBundle != null) 
            {
                www.assetBundle.Unload(false);
            }
        }
    }
    
    public void LoadAssetBundleBatch(List<string> urls, CallbackDel callback, object callbackUserdata, 
                                     FinishDel finish, object finishUserdata)
    {
        StartCoroutine(LoadAssetBundleBatchImpl(urls, callback, callbackUserdata, finish, finishUserdata));
    }
    
    //批量加载资源
    private IEnumerator LoadAssetBundleBatchImpl(List<string> urls, CallbackDel callback, object callbackUserdata, 
                                                 FinishDel finish, object finishUserdata)
    {
        // URLs are loaded strictly one after another, each waiting for the previous download to
        // finish. The finish delegate then runs once and receives the original list, with its
        // spaces not encoded.
        foreach (var url in urls)
        {
            string _url = url.Replace(" ", "%20");
            WWW www = new WWW(_url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                yield return null;
                continue;
            }
            if (callback != null)
            {
                callback(www, callbackUserdata);
            }
            if (www.assetBundle != null) 
            {
                www.assetBundle.Unload(false);
            }
        }
        // For an empty list the coroutine never yields, so finish runs before LoadAssetBundleBatch
        // returns.
        if (finish != null)
        {
            finish(urls, finishUserdata);
        }
    }
    
    //读取资源 encodedPath 编码路径
    public static void LoadRS(string url, CallbackDel callback, object userdata = null)
    {
        AssetBundleLoader.Instance.LoadAssetBundle(url, callback, userdata);
    }

    public static void LoadBatchRS(List<string> urls, CallbackDel callback, object callbackUserdata, FinishDel finish, 
                                   object finishUserdata)
    {
        AssetBundleLoader.Instance.LoadAssetBundleBatch(urls, callback, callbackUserdata, finish, finishUserdata);
    }
    
    //读取资源 encodedPath 编码路径
    public static void LoadRS(SourceType type, string assetPath, CallbackDel callback, object userdata = null)
    {
        Debug.Log("assetPath===" + assetPath);
        switch (type)
        {
            case SourceType.Data:
            {
                LoadRS(AssetBundleLoader.DataPath2Url(assetPath), callback, userdata);
                break;
            }
            case SourceType.Persistent:
            {
                LoadRS(AssetBundleLoader.PersistentDataPath2Url(assetPath), callback, userdata);
                break;
            }
            case SourceType.Streaming:
            {
                LoadRS(assetPath, callback, userdata);
                break;
            }
        }
    }
    #region 等待加载资源
    //等待N秒，然后再回调
    public void WaitForSeconds(float seconds, WaitDel callback, object userdata = null)
    {
        StartCoroutine(WaitForSecondsImpl(seconds, callback, userdata));
    }

    //等待N秒，然后再回调
    public IEnumerator WaitForSecondsImpl(float seconds, WaitDel callback, object userdata = null)
    {
        // WaitForSeconds counts scaled time, so while Time.timeScale is 0 the callback does not
        // fire.
        yield return new WaitForSeconds(seconds);
        if (callback != null)
        {
            callback(userdata);
        } 
    }

    //等待N秒，然后再回调
    public static void Wait(float seconds, WaitDel callback, object userdata = null)
    {
        AssetBundleLoader.Instance.WaitForSeconds(seconds, callback, userdata);
    }
    #endregion
    //读取资源 assetPath 编码路径
    public static void LoadBatchRS(SourceType type, List<string> assetPaths, CallbackDel callback, object callbackUserdata, 
                                   FinishDel finish, object finishUserdata)
    {
        // Every path is converted before any load starts. Unlike the single-load overload, the
        // Streaming case here does convert each path with StreamingAssetsPath2Url.
        List<string> urls = new List<string>();
        switch (type)
        {
            case SourceType.Data:
            {
                foreach (var item in assetPaths)
                {
                    urls.Add(AssetBundleLoader.DataPath2Url(item));
                }
                LoadBatchRS(urls, callback, callbackUserdata, finish, finishUserdata);
                break;
            }
            case SourceType.Persistent:
            {
                foreach (var item in assetPaths)
                {
                    urls.Add(AssetBundleLoader.PersistentDataPath2Url(item));
                }
                LoadBatchRS(urls, callback, callbackUserdata, finish, finishUserdata);
                break;
            }
            case SourceType.Streaming:
            {
                foreach (var item in assetPaths)
                {
                    urls.Add(AssetBundleLoader.StreamingAssetsPath2Url(item));
                }
                LoadBatchRS(urls, callback, callbackUserdata, finish, finishUserdata);
                break;
            }
        }
    }


    //读取平台资源
    public static void LoadPlatformRS(string assetPath, CallbackDel callback, object callbackUserdata = null)
    {       
        // Goes through the Streaming branch of LoadRS, which leaves assetPath untouched, so the
        // argument is used as the URL exactly as given.
        LoadRS(SourceType.Streaming, assetPath, callback, callbackUserdata);
    }
    
    //读取平台资源
    public static void LoadPlatformBatchRS(List<string> assetPaths, CallbackDel callback, object callbackUserdata, 
                                           FinishDel finish, object finishUserdata)
    {       
        LoadBatchRS(SourceType.Streaming, assetPaths, callback, callbackUserdata, finish, finishUserdata);
    }
    
    #region 相对路径 --> 绝对路径 -->  编码路径
    /// <summary>
    /// 相对路径 --> 绝对路径
    /// </summary>
    public static String AssetPath2DataPath(string assetPath)
    {
        return AssetPath2FullPath(Application.dataPath, assetPath);
    }
    public static String AssetPath2PersistentDataPath(string assetPath)
    {
        return AssetPath2FullPath(Application.persistentDataPath, assetPath);
    }
    public static String AssetPath2StreamingAssetsPath(string assetPath)
    {
        return AssetPath2FullPath(Application.streamingAssetsPath, assetPath);
    }
    public static String AssetPath2FullPath(string parent, string assetPath)
    {
        string assetFullPath = assetPath;
        // Strips one leading separator so that Path.Combine does not treat the path as rooted and
        // drop parent. For example, parent "/app/Data" with "/ui/main.ab" becomes
        // Combine("/app/Data", "ui/main.ab"), which gives "/app/Data/ui/main.ab".
        if (assetPath.StartsWith("\\") || assetPath.StartsWith("/"))
        {
            assetPath = assetPath.Substring(1);
        }
        if (!assetPath.StartsWith(parent) && !assetFullPath.StartsWith(parent))
        {
            assetFullPath = System.IO.Path.Combine(parent, assetPath);
        }
        return assetFullPath;
    }

    /// <summary>
    /// 绝对路径 --> 编码路径
    /// </summary>
    public static String Path2Url(string parent, string assetPath)
    {
        string assetFullPath = AssetPath2FullPath(parent, assetPath);
        if (!assetFullPath.Contains("file://"))
        {
            assetFullPath = String.Format("file://{0}", assetFullPath);
        } 
        return assetFullPath;
    }
    public static string DataPath2Url(string assetPath)
    {
        return Path2Url(Application.dataPath, assetPath);
    }
    public static string PersistentDataPath2Url(string assetPath)
    {
        return Path2Url(Application.persistentDataPath, assetPath);
    }
    public static string StreamingAssetsPath2Url(string assetPath)
    {
        return Path2Url(Application.streamingAssetsPath, assetPath);
    }
    
    public static string CombineUrl(string url, string relativePath)
    {
        if (relativePath == null)
        {
            Debug.LogError("相对路径为空");
            return string.Empty;
        }
        // Only one separator is trimmed on each side, so "dir//" keeps a slash and the result
        // contains "//".
        if (url.EndsWith("\\") || url.EndsWith("/"))
        {
            url = url.Substring(0, url.Length - 1);
        }
        if (relativePath.StartsWith("\\") || relativePath.StartsWith("/"))
        {
            relativePath = relativePath.Substring(1);
        }
        string path = string.Format("{0}/{1}", url, relativePath);
        path = path.Replace("\\", "/");
        return path;
    }
    #endregion
    
    #region 加载队列（list）
    /// <summary>
    /// 加载队列列表
    /// </summary>
    public static void LoadQueue(Queue<KeyValuePair<string, CallbackDel>> queue, Action callback)
    {
        // Copying into a new QueueData leaves the caller's queue unchanged and lets its items be
        // dequeued as they finish. If the queue is empty, callback runs before LoadQueue returns.
        QueueData data = new QueueData();
        data._callback = callback;
        foreach (KeyValuePair<string, CallbackDel> kvp in queue)
        {
            data._loadQueue.Enqueue(kvp);
        }
        DoDownloadImpl(data);
    }
    
    static void OnDownloadingRSImpl(WWW www, object userdata)
    {
        // Receives each finished load, because DoDownloadImpl passes the QueueData as userdata.
        QueueData data = userdata as QueueData;
		
        if (data._loadQueue.Count > 0)
        {
            // The head was only peeked when its load started, so dequeuing it now pairs this
            // result with its own callback. That callback receives null userdata, because the
            // userdata slot carries the QueueData.
            KeyValuePair<string, CallbackDel> kvp = data._loadQueue.Dequeue();
            if (kvp.Value != null)
            {
                kvp.Value(www, null);
            }
            if (data._loadQueue.Count > 0)
            {
                // The next load starts only from inside this handler, which keeps exactly one
                // download in flight per queue.
                DoDownloadImpl(data);
            }
            else if (data._callback != null)
            {
                data._callback();
            }
        }
        else if (data._callback != null)
        {
            data._callback();
        }
    }

    /// <summary>
    /// Keys go through LoadPlatformRS, so they must be complete URLs. A failed load never reaches
    /// OnDownloadingRSImpl, so the chain and the final callback stop at the first item that fails.
    /// </summary>
    static void DoDownloadImpl(QueueData data)
    {
        if (data._loadQueue.Count > 0)
        {
            LoadPlatformRS(data._loadQueue.Peek().Key, OnDownloadingRSImpl, data);
        }
        else if (data._callback != null)
        {
            data._callback();
        }
    }
    
    /// <summary>
    /// State shared by one LoadQueue call: the pending pairs of URL and callback, plus the callback
    /// that runs after the last item.
    /// </summary>
    public class QueueData
    {
        public Action _callback;
        /// <summary>
        /// Created with the object so that LoadQueue can enqueue into it straight away.
        /// </summary>
        public Queue<KeyValuePair<string, CallbackDel>> _loadQueue = new Queue<KeyValuePair<string, CallbackDel>>();
    }
    #endregion

    #region 加载AssetBundle场景，加载一个场景，加载过程中显示进度
    //加载AssetBundle场景，加载一个场景，加载过程中显示进度
    public void LoadAssetBundleLevel(string url, string levelName, LoadingBarDel callback, object callbackUserdata, 
                                     LevelFinishDel finish, object finishUserdata)
    {
        StartCoroutine(LoadAssetBundleLevelImpl(url, levelName, callback, callbackUserdata, finish, finishUserdata));
    }
    
    //加载AssetBundle场景，加载一个场景，加载过程中显示进度
    private IEnumerator LoadAssetBundleLevelImpl(string url, string levelName, LoadingBarDel callback, object callbackUserdata, 
                                                 LevelFinishDel finish, object finishUserdata)
    {
        url = url.Replace(" ", "%20");
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(string.Format("{0}: {1}", www.error, url));
        }
        else
        {
            // Holding the bundle keeps its scene available, so LoadLevelAsync can find levelName
            // by name.
            AssetBundle bundle = www.assetBundle;
            AsyncOperation async = Application.LoadLevelAsync(levelName);
            // With activation disabled, Unity holds the operation at progress 0.9 and isDone stays
            // false; the loop allows activation once the callback has seen that progress.
            async.allowSceneActivation = false;
            while (async.isDone == false)  
            {  
                if (callback != null)
                {
                    callback(async, callbackUserdata);
                }
                if (async.progress >= 0.9f)
                {
                    async.allowSceneActivation = true;
                }
                // Calls back once per frame with the same AsyncOperation, so the callback can read
                // progress from it.
                yield return new WaitForEndOfFrame();
            }  
            if (finish != null)
            {
                // The finish delegate gets the same AsyncOperation, and the bundle is unloaded
                // only afterward. Passing false keeps the objects of the scene that has already
                // loaded.
                finish(async, finishUserdata);
            }
            if (bundle != null) 
            {
                bundle.Unload(false);
            }
        }
    }

    //加载一个场景(这个场景存储在WEB服务器上) async加载需要unity4.0以上支持
    //加载AssetBundle场景，加载一个场景，加载过程中显示进度
    public void LoadAssetBundleLevel(SourceType type, string assetPath, string levelName, LoadingBarDel callback, 
                                     object callbackUserdata, LevelFinishDel finish, object finishUserdata)
    {
        switch (type)
        {
            case SourceType.Data:
            {
                LoadAssetBundleLevel(AssetBundleLoader.DataPath2Url(assetPath), levelName, callback, callbackUserdata, finish, finishUserdata);
                break;
            }
            case SourceType.Persistent:
            {
                LoadAssetBundleLevel(AssetBundleLoader.PersistentDataPath2Url(assetPath), levelName, callback, callbackUserdata, finish, finishUserdata);
                break;
            }
            case SourceType.Streaming:
            {
                LoadAssetBundleLevel(AssetBundleLoader.StreamingAssetsPath2Url(assetPath), levelName, callback, callbackUserdata, finish, finishUserdata);
                break;
            }
        }
    }
    public static void LoadLevelRS(SourceType type, string assetPath, string levelName, LoadingBarDel callback,
                                   object callbackUserdata, LevelFinishDel finish, object finishUserdata)
    {
        // Depends on Instance, so an AssetBundleLoader must exist in the scene to run the
        // coroutine.
        AssetBundleLoader.Instance.LoadAssetBundleLevel(type, assetPath, levelName, callback, callbackUserdata, finish, finishUserdata);
    }

    //读取平台资源
    public static void LoadPlatformLevelRS(string assetPath, string levelName, LoadingBarDel callback,
                                           object callbackUserdata, LevelFinishDel finish, object finishUserData)
    {
        LoadLevelRS(SourceType.Streaming, assetPath, levelName, callback, callbackUserdata, finish, finishUserData);
    }
    #endregion
}
