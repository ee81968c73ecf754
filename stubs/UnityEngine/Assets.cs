/*
 * Stand-in for Unity's assets: Texture2D (size from the PNG header), Sprite, TextAsset,
 * AssetBundle (a zip whose entries are the assets by name), WWW (HTTP through HttpClient, so
 * http_proxy is honoured; file:// and jar:file://) and JsonUtility by Unity's rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Takes the picture's size from its PNG header; false if it is no PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only the width and height are read here, from the big-endian fields of a PNG header,
            // and no pixels are decoded; Unity's LoadImage also decodes JPG data and replaces the
            // texture's contents, where this stub returns false for anything but PNG.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
    }

    public sealed class AssetBundle : Object
    {
        Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

        public static AssetBundle LoadFromFile(string path)
        {
            path = Application.LocalPath(path);
            return File.Exists(path) ? FromBytes(File.ReadAllBytes(path)) : null;
        }
        internal static AssetBundle FromBytes(byte[] data)
        {
            try
            {
                AssetBundle bundle = new AssetBundle();
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data)))
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        MemoryStream ms = new MemoryStream();
                        using (Stream s = e.Open()) s.CopyTo(ms);
                        bundle.entries[e.FullName] = ms.ToArray();
                    }
                return bundle;
            }
            catch (InvalidDataException) { return null; }
        }
        public T LoadAsset<T>(string name) where T : Object
        {
            foreach (var e in entries)
                if (string.Equals(Path.GetFileNameWithoutExtension(e.Key), name, StringComparison.OrdinalIgnoreCase) || e.Key == name)
                    return new TextAsset { name = name, bytes = e.Value } as T;
            return null;
        }
        /// <summary>
        /// The body is empty, so the entries stay in memory and nothing is released, unlike Unity,
        /// where Unload frees the bundle and, when passed true, also destroys the objects loaded
        /// from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly Task<byte[]> task;
        string errorText;

        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(() => Fetch(url));
        }
        async Task<byte[]> Fetch(string address)
        {
            try
            {
                if (address.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using (HttpResponseMessage r = await http.GetAsync(address))
                    {
                        if (!r.IsSuccessStatusCode) { errorText = (int)r.StatusCode + " " + r.ReasonPhrase; return new byte[0]; }
                        return await r.Content.ReadAsByteArrayAsync();
                    }
                }
                string path = Application.LocalPath(address);
                if (!File.Exists(path)) { errorText = "Couldn't open file " + path; return new byte[0]; }
                return File.ReadAllBytes(path);
            }
            catch (Exception e) { errorText = e.GetBaseException().Message; return new byte[0]; }
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return isDone ? errorText : null; } }
        public byte[] bytes { get { return task.Result; } }
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8) { name = Path.GetFileNameWithoutExtension(url) };
                t.LoadImage(bytes);
                return t;
            }
        }
        public AssetBundle assetBundle { get { return AssetBundle.FromBytes(bytes); } }
        /// <summary>
        /// Empty here, unlike Unity, where disposing a WWW stops a running download and frees its
        /// data.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>JSON by Unity's rules: public and [SerializeField] fields of [Serializable] types;
    /// a missing string reads as "", a missing [Serializable] object or list is created empty.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            JToken token = JToken.Parse(json);
            if (!(token is JObject o)) throw new ArgumentException("JSON must represent an object type.");
            return ReadObject(o, type);
        }

        static object ReadObject(JObject o, Type type)
        {
            object result = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in Cloner.SerializedFields(type))
            {
                JToken v = o[f.Name];
                if (v != null && v.Type != JTokenType.Null) f.SetValue(result, Read(v, f.FieldType));
                else if (f.GetValue(result) == null) f.SetValue(result, Cloner.Empty(f.FieldType));
            }
            return result;
        }

        static object Read(JToken v, Type t)
        {
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                return Cloner.MakeList(t, v as JArray ?? new JArray(), (item, e) => Read((JToken)item, e));
            if (v is JObject o) return Cloner.IsSerializable(t) ? ReadObject(o, t) : null;
            try { return v.ToObject(t); }
            catch (Exception) { return t.IsValueType ? Activator.CreateInstance(t) : null; }
        }
    }
}
