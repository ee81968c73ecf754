/*
 * Caches assets in static dictionaries so repeat requests reuse earlier results. Load pulls assets
 * from Resources and stores each result under its name. WWWLoad reads an image file from local
 * disk in a coroutine hosted on Main.Instance and hands the texture to a callback. Both caches are
 * static and shared by every caller for the whole session.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ResourceManager1 {
    /// <summary>
    /// Textures read from disk, keyed by the exact path string passed to WWWLoad.
    /// </summary>
    public static Dictionary<string, Texture2D> WWWDir = new Dictionary<string, Texture2D>();
    public static Dictionary<string, object> ResourceDir = new Dictionary<string, object>();
    public static List<Sprite> AllPhotos = new List<Sprite>();
    public static List<TextureData> AllTexture = new List<TextureData>();
    public delegate void LoadCallBack(Texture2D texture);

    public static Object Load(string sourceName) {
        // A name loaded before returns its cached entry, even when that entry is null.
        if (ResourceDir.ContainsKey(sourceName)) {
            return ResourceDir[sourceName] as Object;
        }
        Object obj = Resources.Load(sourceName);
        ResourceDir.Add(sourceName, obj);
        return obj;
    }

    public static void WWWLoad(string path, LoadCallBack cb = null) {
        // A cached texture reaches the callback synchronously, before WWWLoad returns; otherwise
        // the callback runs later, when the coroutine finishes.
        if (WWWDir.ContainsKey(path)) {
            if (cb != null) {
                cb(WWWDir[path]);
            }
            return;
        }
        Main.Instance.StartCoroutine(WaitLoad(path, cb));
    }

    static IEnumerator WaitLoad(string fileName, LoadCallBack cb) {
        if (WWWDir.ContainsKey(fileName) && WWWDir[fileName] != null) {
            cb(WWWDir[fileName]);
            yield break;
        }
        WWW wwwTexture = new WWW("file://" + fileName);
        Debug.Log(wwwTexture.url);
        yield return wwwTexture;
        if (wwwTexture!=null && string.IsNullOrEmpty(wwwTexture.error)) {
            Texture2D temp = wwwTexture.texture;
            if (temp != null) {
                // The key is checked again because another coroutine for the same path may have
                // stored it while this one waited, and Add throws on a duplicate key.
                if (WWWDir.ContainsKey(fileName)) {
                    WWWDir[fileName] = temp;
                }
                else {
                    WWWDir.Add(fileName, temp);
                }
            }
            else {
                Debug.LogError("找不到指定图片");
            }
            // The callback also runs when the texture came back null, and then it receives null.
            cb(temp);
        }
        else {
            Debug.LogError("找不到指定图片");
            cb(null);
        }
    }
}
