/*
 * Stand-in for Unity's Resources: Load(path) looks under <DataDir>/Resources for
 *   <path>.json  a view, given as a prefab (a template object that is not in the scene),
 *   <path>.png   a Texture2D, or a Sprite when a Sprite is asked for,
 *   <path>.wav   an AudioClip;
 * anything else is null.
 *
 * View format (one JSON object an object, the file's root first):
 *   { "name": "Canvas",                 optional; the file name by default
 *     "active": false,                  optional; true by default
 *     "components": { "Button": {}, "LoginContorller": { "type": 1 } },
 *     "children": [ { "name": "Text", "components": { "Text": { "text": "登录" } } },
 *                   { "view": "VideoScreen", "name": "OpenVideo" } ] }
 * where "view" takes another view's tree, with the name, active flag and components given beside it.
 * Components are named by class (engine or app class); every object has a RectTransform, which
 * "RectTransform" sets up. Field or property values are JSON values: numbers, strings (an enum by
 * name; a Sprite, Texture2D or AudioClip by its Resources path), arrays for Vector2/Vector3/Color
 * and lists, and {"ref": "path/inside/the/view"} for an object of the same view ("" is the root),
 * given as a GameObject, a Transform or the component of the field's type on it; an included
 * view's paths start at its own root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(Engine.DataDir, "Resources", path);
            bool sprite = systemTypeInstance == typeof(Sprite);
            string key = path + (sprite ? "#sprite" : "");
            if (cache.TryGetValue(key, out Object hit) && hit) return hit;
            Object result = null;
            if (File.Exists(file + ".json")) result = LoadView(file + ".json");
            else if (File.Exists(file + ".png"))
            {
                Texture2D tex = new Texture2D(1, 1) { name = Path.GetFileName(path) };
                tex.LoadImage(File.ReadAllBytes(file + ".png"));
                result = sprite ? new Sprite { name = tex.name, texture = tex } : (Object)tex;
            }
            else if (File.Exists(file + ".wav")) result = AudioClip.FromWav(Path.GetFileName(path), File.ReadAllBytes(file + ".wav"));
            if (result != null && !systemTypeInstance.IsInstanceOfType(result)) result = null;
            if (result != null) cache[key] = result;
            return result;
        }

        static GameObject LoadView(string file)
        {
            List<Tuple<Component, JObject, GameObject>> values = new List<Tuple<Component, JObject, GameObject>>();
            GameObject root = Build(JObject.Parse(File.ReadAllText(file)), Path.GetFileNameWithoutExtension(file), null, null, values);
            foreach (var v in values)
                foreach (JProperty p in v.Item2.Properties()) Set(v.Item1, p.Name, p.Value, v.Item3);
            return root;
        }

        static GameObject Build(JObject j, string defaultName, Transform parent, GameObject viewRoot, List<Tuple<Component, JObject, GameObject>> values)
        {
            bool included = j["view"] != null;
            if (included)
            {
                JObject inner = JObject.Parse(File.ReadAllText(Path.Combine(Engine.DataDir, "Resources", (string)j["view"] + ".json")));
                foreach (JProperty p in j.Properties())
                    if (p.Name == "components" && inner[p.Name] is JObject own) own.Merge(p.Value);
                    else if (p.Name != "view") inner[p.Name] = p.Value;
                j = inner;
            }
            GameObject go = new GameObject((string)j["name"] ?? defaultName, true, true);
            go.activeSelfField = (bool?)j["active"] ?? true;
            if (viewRoot == null || included) viewRoot = go;
            if (parent != null)
            {
                go.transform.parentField = parent;
                parent.children.Add(go.transform);
            }
            if (j["components"] is JObject comps)
                foreach (JProperty p in comps.Properties())
                {
                    Type t = FindType(p.Name) ?? throw new InvalidDataException("No component class " + p.Name + " in view " + defaultName);
                    Component c = go.AddComponent(t);
                    values.Add(Tuple.Create(c, (JObject)p.Value, viewRoot));
                }
            if (j["children"] is JArray children)
                foreach (JObject child in children) Build(child, "GameObject", go.transform, viewRoot, values);
            return go;
        }

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                .FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name));
            return types[name] = t;
        }

        static void Set(object target, string name, JToken value, GameObject root)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                PropertyInfo p = t.GetProperty(name, all);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, root)); return; }
                FieldInfo f = t.GetField(name, all);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
            }
            throw new InvalidDataException(target.GetType().Name + " has no member " + name);
        }

        static object Convert(JToken v, Type type, GameObject root)
        {
            if (v is JObject o && o["ref"] != null)
            {
                string path = (string)o["ref"];
                Transform t = path == "" ? root.transform : root.transform.Find(path) ?? throw new InvalidDataException("No object " + path + " in view " + root.name);
                if (type == typeof(GameObject)) return t.gameObject;
                return typeof(Transform).IsAssignableFrom(type) ? t : (object)t.gameObject.GetComponent(type);
            }
            if (type == typeof(Vector2)) return new Vector2((float)v[0], (float)v[1]);
            if (type == typeof(Vector3)) return new Vector3((float)v[0], (float)v[1], v.Count() > 2 ? (float)v[2] : 0);
            if (type == typeof(Color)) return new Color((float)v[0], (float)v[1], (float)v[2], v.Count() > 3 ? (float)v[3] : 1);
            if (typeof(Object).IsAssignableFrom(type) && v.Type == JTokenType.String) return Load((string)v, type);
            if (v is JArray arr && (type.IsArray || typeof(IList).IsAssignableFrom(type)))
                return Cloner.MakeList(type, arr, (item, e) => Convert((JToken)item, e, root));
            return v.ToObject(type);
        }
    }
}
