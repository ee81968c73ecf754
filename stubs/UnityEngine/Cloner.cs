/*
 * Stand-in for Unity's Instantiate: deep-copies an object tree and its components' serialized
 * fields (public or [SerializeField]); references inside the copied tree point at the copy,
 * [Serializable] values are copied, runtime event listeners are not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();

        internal static GameObject Clone(GameObject source, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(source, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.parentField = parent;
                parent.children.Add(copy.transform);
                if (parent.gameObject.isPrefab) return copy;
            }
            Engine.Enter(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, true, src.transform is RectTransform);
            dst.activeSelfField = src.activeSelfField;
            dst.tag = src.tag;
            map[src] = dst;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component d = c is Transform ? dst.transform : (Component)Activator.CreateInstance(c.GetType());
                if (!(c is Transform))
                {
                    d.gameObjectField = dst;
                    dst.components.Add(d);
                }
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in src.transform.children)
            {
                if (child.destroyed) continue;
                GameObject cc = CopyTree(child.gameObject, map, pairs);
                cc.transform.parentField = dst.transform;
                dst.transform.children.Add(cc.transform);
            }
            return dst;
        }

        /// <summary>A class Unity serializes by value: [Serializable] and not the framework's own.</summary>
        internal static bool IsSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        /// <summary>What Unity puts in a serialized field that holds nothing: "", an empty list or array,
        /// a new [Serializable] object.</summary>
        internal static object Empty(Type t, int depth = 0)
        {
            if (t == typeof(string)) return string.Empty;
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (!IsSerializable(t) || t.IsValueType || depth > 8) return null;
            object o = Activator.CreateInstance(t, true);
            FillEmpty(o, depth + 1);
            return o;
        }

        /// <summary>Fills the null serialized fields of a new component or [Serializable] object.</summary>
        internal static void FillEmpty(object o, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(o.GetType()))
                if (f.GetValue(o) == null && !typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(o, Empty(f.FieldType, depth));
        }

        /// <summary>A List&lt;T&gt; or T[] of type t holding the items, each made by read from its element type.</summary>
        internal static object MakeList(Type t, IEnumerable items, Func<object, Type, object> read)
        {
            Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
            foreach (object item in items) list.Add(read(item, e));
            if (!t.IsArray) return list;
            Array a = Array.CreateInstance(e, list.Count);
            list.CopyTo(a, 0);
            return a;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(CompilerGeneratedAttribute)))
                        yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), map, 0);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            // A fresh, empty event replaces the original, so even the persistent listeners set up
            // as serialized data are lost, unlike Unity's Instantiate, which copies persistent
            // listeners with the rest of the serialized fields and drops only those added at
            // runtime.
            if (v is UnityEventBase) return Activator.CreateInstance(v.GetType());
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (depth > 8 || v is Delegate) return Skip;
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return MakeList(t, (IEnumerable)v, (e, _) => Unskip(CopyValue(e, map, depth + 1)));
            if (!IsSerializable(t)) return Skip;
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in SerializedFields(t))
            {
                object fv = CopyValue(f.GetValue(v), map, depth + 1);
                if (fv != Skip) f.SetValue(copy, fv);
            }
            return copy;
        }

        static object Unskip(object v) { return v == Skip ? null : v; }
    }
}
