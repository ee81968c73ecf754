/*
 * Stand-in for the Unity player loop. Boot calls the app's [RuntimeInitializeOnLoadMethod]
 * methods; Step runs one frame: Start, Update, coroutines, LateUpdate, end-of-frame coroutines,
 * then the Destroy queue. Exceptions in app callbacks are logged and the frame goes on, as in Unity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Folder holding Resources/ and StreamingAssets/.</summary>
        internal static readonly string DataDir = AppContext.BaseDirectory;
        public static bool QuitRequested { get; internal set; }
        public static IList<GameObject> Roots { get { return roots.AsReadOnly(); } }

        public static void Boot(params Assembly[] app)
        {
            // Unity takes the camera from the loaded scene, but here each Boot call creates one
            // and tags it MainCamera.
            new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
            var inits = app.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))).ToList();
            foreach (MethodInfo m in inits) Guard(() => m.Invoke(null, null));
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.startCalled && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.startCalled = true;
                    Call(b, "Start");
                }
            // Step never calls FixedUpdate, which Unity runs on its fixed physics timestep, so
            // code that works in FixedUpdate does nothing here.
            ForEachActive("Update");
            RunCoroutines(false);
            ForEachActive("LateUpdate");
            RunCoroutines(true);
            foreach (var d in destroyQueue.ToArray())
                if (d.Value <= Time.time)
                {
                    destroyQueue.Remove(d);
                    if (!d.Key.destroyed) DestroyNow(d.Key);
                }
        }

        /// <summary>Runs frames of 1/60 s until seconds of frame time have passed or the app has quit.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f && !QuitRequested; t += 1f / 60) Step(1f / 60);
        }

        /// <summary>Ends the scene: every object is destroyed and the clock starts again.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            QuitRequested = false;
            Time.Reset();
            PlayerPrefs.Reload();
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            Stack<Transform> stack = new Stack<Transform>(roots.Select(r => r.transform).Reverse());
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.gameObject.destroyed) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        static void ForEachActive(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.startCalled && b.isActiveAndEnabled && !b.destroyed) Call(b, method);
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }

        static void Call(MonoBehaviour b, string name)
        {
            Type type = b.GetType();
            string key = type.FullName + "." + name;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            Guard(() =>
            {
                object r = m.Invoke(b, null);
                // Here any callback that returns an IEnumerator becomes a coroutine of b, Update
                // and LateUpdate included, whereas in Unity Update and LateUpdate cannot run as
                // coroutines.
                if (r is IEnumerator e) b.StartCoroutine(e);
            });
        }

        // ---- life of components ----
        internal static void Attach(Component c)
        {
            if (c is MonoBehaviour mb && !c.gameObject.isPrefab)
            {
                behaviours.Add(mb);
                if (c.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.enabledCalled && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.enabledCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b, bool wasActive)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject.isPrefab) return;
            if (b.isActiveAndEnabled && !wasActive) Wake(mb);
            else if (!b.isActiveAndEnabled && wasActive) Sleep(mb);
        }

        /// <summary>Applies a change of the tree or of activeSelf and fires Awake/OnEnable/OnDisable.</summary>
        internal static void ChangeActivation(GameObject go, Action change)
        {
            List<GameObject> tree = Subtree(go);
            bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            if (go.isPrefab) return;
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now == before[i]) continue;
                foreach (MonoBehaviour mb in tree[i].GetComponents<MonoBehaviour>())
                {
                    if (now) Wake(mb); else Sleep(mb);
                }
            }
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].transform.children.Select(c => c.gameObject));
            return list;
        }

        /// <summary>Puts a new clone into the scene: Awake/OnEnable for what is active.</summary>
        internal static void Enter(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
            {
                g.isPrefab = false;
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb) behaviours.Add(mb);
            }
            if (go.transform.parentField == null) roots.Add(go);
            foreach (GameObject g in Subtree(go))
                if (g.activeInHierarchy)
                    foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) Wake(mb);
        }

        internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<GameObject> tree = Subtree(go);
                foreach (GameObject g in tree)
                    foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) Sleep(mb);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                Transform t = go.transform;
                if (t.parentField != null) t.parentField.children.Remove(t);
                roots.Remove(go);
                foreach (GameObject g in tree) g.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Sleep(mb);
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
                StopCoroutines(mb);
            }
            c.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner)) co.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || (co.waitFor is WaitForEndOfFrame) != endOfFrame) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt && Time.frameCount > co.frame;
                case Coroutine inner: return inner.done;
                case WWW www: return www.isDone;
                case AsyncOperation op: return op.isDone;
                case WaitForEndOfFrame _: return true;
                default: return Time.frameCount > co.frame;
            }
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                co.frame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                if (y is Coroutine inner && inner.done) continue;
                return;
            }
            co.done = true;
        }
    }
}
