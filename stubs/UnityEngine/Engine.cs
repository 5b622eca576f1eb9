// Stand-in for the Unity 3.x engine (UnityEngine): the part the host drives. Unity's player loads
// scenes, sends the lifecycle messages by reflection and runs the frames; here the host does it
// through this class: BeginLoad/EndLoad around a scene's objects, Step for one frame, input setters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Component> loadQueue = new List<Component>();
        static readonly HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int loading;
        internal static bool buildingPrefab;

        /// <summary>Seconds of game time one frame lasts (before Time.timeScale).</summary>
        public static float FrameTime = 1f / 60f;
        /// <summary>Every line the game printed (Debug.Log*, logged Java calls and URLs), in order.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Exceptions thrown by the game's messages; Unity logs them and goes on, so does this.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Loads a scene by name (the host builds it); the bool says additive.</summary>
        public static Action<string, bool> SceneLoader;
        /// <summary>The project's Script Execution Order: scripts of a lower number get each message first (default 0).</summary>
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
        /// <summary>Where printed lines go; standard output unless the host says otherwise.</summary>
        public static Action<string> Output = Console.WriteLine;

        /// <summary>Forgets every object and all engine state: a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); ExecutionOrder.Clear(); toDestroy.Clear(); loadQueue.Clear(); touching.Clear();
            Log.Clear(); Exceptions.Clear(); loading = 0; buildingPrefab = false;
            Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Screen.Reset(); AudioListener.volume = 1f;
            Application.Reset(); GUI.Reset(); Random.seed = 0;
        }

        /// <summary>Objects created until EndLoad wait for their Awake/OnEnable, as a loading scene's do.</summary>
        public static void BeginLoad() { loading++; }
        public static void EndLoad()
        {
            if (--loading > 0) return;
            var queue = loadQueue.OrderBy(Order).ToArray();
            loadQueue.Clear();
            foreach (var c in queue) Wake(c);
        }

        /// <summary>Objects created inside builder are assets (prefabs): no messages, no physics, only copies of them live.</summary>
        public static GameObject Prefab(Func<GameObject> builder)
        {
            bool was = buildingPrefab;
            buildingPrefab = true;
            try { return builder(); } finally { buildingPrefab = was; }
        }

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.isPrefab && !g.destroyed); }

        // What lives changes only when objects or components come and go: the lists are kept until then.
        internal static int version;
        static int cachedVersion = -1;
        static MonoBehaviour[] behaviours;
        static AudioSource[] audioSources;
        static BoxCollider[] boxes;
        static void Refresh()
        {
            if (cachedVersion == version) return;
            var live = Live().SelectMany(g => g.components).ToArray();
            behaviours = live.OfType<MonoBehaviour>().OrderBy(Order).ToArray();
            audioSources = live.OfType<AudioSource>().ToArray();
            boxes = live.OfType<BoxCollider>().ToArray();
            cachedVersion = version;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            version++;
        }

        internal static Component Add(GameObject go, Type type)
        {
            if (go.GetComponent(type) is Component existing && (type == typeof(Transform) || Attribute.IsDefined(type, typeof(DisallowMultipleComponentMarker))))
                return existing;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) Add(go, t);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (!go.isPrefab)
            {
                if (loading > 0) loadQueue.Add(c);
                else if (go.activeSelf) Wake(c);
            }
            return c;
        }

        static void Wake(Component c)
        {
            if (c.destroyed || c.awoken || !c.go.activeSelf || c.go.isPrefab) return;
            c.awoken = true;
            if (c is MonoBehaviour m)
            {
                Message(m, "Awake");
                if (m.enabledSelf && !m.destroyed && m.go.activeSelf) Message(m, "OnEnable");
            }
            else if (c is AudioSource a && a.playOnAwake && a.clip != null) a.Play();
        }

        internal static void SetActive(GameObject go, bool state)
        {
            if (go.activeSelf == state) return;
            go.activeSelf = state;
            if (go.isPrefab) return;
            if (state)
            {
                foreach (var c in go.components.ToArray())
                    if (!c.awoken) { if (loading > 0) { if (!loadQueue.Contains(c)) loadQueue.Add(c); } else Wake(c); }
                    else if (c is MonoBehaviour m && m.enabledSelf) Message(m, "OnEnable");
            }
            else
            {
                foreach (var m in go.components.OfType<MonoBehaviour>().ToArray())
                    if (m.awoken && m.enabledSelf) Message(m, "OnDisable");
                coroutines.RemoveAll(r => r.owner.go == go);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                if (found != null) break;
            }
            return methods[key] = found;
        }

        /// <summary>Sends a message the way Unity does: by name, to the most derived method of that name; false if none.</summary>
        internal static bool Message(MonoBehaviour target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator routine && name != "OnGUI") StartCoroutine(target, routine, null);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---------------------------------------------------------------- frames

        /// <summary>Runs one frame: Start, FixedUpdate, triggers, Update, coroutines, LateUpdate, OnGUI, destruction.</summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            foreach (var m in Behaviours()) if (!m.started && Runs(m)) { m.started = true; Message(m, "Start"); }
            var all = Behaviours();
            // FixedUpdate runs exactly once per Step here, at the frame's own time step, whereas
            // Unity runs it on its separate fixed physics time step, which can mean zero or
            // several calls in one frame.
            foreach (var m in all) if (Runs(m)) Message(m, "FixedUpdate");
            RunCoroutines(typeof(WaitForFixedUpdate));
            Triggers();
            foreach (var m in all) if (Runs(m) && m.started) Message(m, "Update");
            RunCoroutines(null);
            foreach (var m in all) if (Runs(m) && m.started) Message(m, "LateUpdate");
            GUI.BeginFrame();
            // OnGUI gets a single call per frame here; Unity calls it once per GUI event, so at
            // least a layout pass and a repaint pass every frame.
            foreach (var m in all) if (Runs(m) && m.started) Message(m, "OnGUI");
            GUI.EndFrame();
            Refresh();
            foreach (var a in audioSources) a.Advance(FrameTime);
            RunCoroutines(typeof(WaitForEndOfFrame));
            DestroyDue();
        }

        /// <summary>Runs frames for that many seconds of game time (unscaled frames).</summary>
        public static void Run(float seconds)
        {
            for (int n = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime)); n > 0; n--) Step();
        }

        static MonoBehaviour[] Behaviours() { Refresh(); return behaviours; }
        static int Order(Component c) { return ExecutionOrder.TryGetValue(c.GetType(), out int n) ? n : 0; }
        static bool Runs(MonoBehaviour m) { return m.awoken && m.enabledSelf && m.go.activeSelf && !m.destroyed; }

        /// <summary>Sends a message to every live behaviour (e.g. OnApplicationPause from the host).</summary>
        public static void Broadcast(string name, params object[] args)
        {
            foreach (var m in Behaviours()) if (m.awoken && m.go.activeSelf) Message(m, name, args);
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new Coroutine { owner = owner, method = method };
            if (!owner.go.activeSelf)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return co;
            }
            co.stack.Push(routine);
            Resume(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && (method == null || c.method == method)).ToArray())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void RunCoroutines(Type phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed) { coroutines.Remove(co); continue; }
                object w = co.waitFor;
                bool due = phase == null
                    ? (w == null || (w is WaitForSeconds && Time.time >= co.resumeAt) || (w is Coroutine c && c.done) || (w is AsyncOperation op && op.isDone))
                    : w != null && w.GetType() == phase;
                if (!due) continue;
                Resume(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        static void Resume(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.stack.Clear(); break; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                if (y is WaitForSeconds s) co.resumeAt = Time.time + s.seconds;
                return;
            }
            co.done = true;
        }

        // ---------------------------------------------------------------- triggers

        static void Triggers()
        {
            Refresh();
            // Only BoxCollider pairs are tested for overlap here; Unity sends trigger messages for
            // every collider shape.
            var live = boxes.Where(b => b.enabled && b.go.activeSelf && !b.destroyed).ToArray();
            var moving = live.Where(b => b.attachedRigidbody != null).ToArray();
            var corners = new Dictionary<BoxCollider, Vector3[]>();
            var now = new HashSet<long>();
            foreach (var r in moving)
                foreach (var o in live)
                {
                    if (o.go == r.go || !(r.isTrigger || o.isTrigger) || (o.attachedRigidbody != null && o.GetInstanceID() < r.GetInstanceID())) continue;
                    BoxCollider a = r.GetInstanceID() < o.GetInstanceID() ? r : o, b = a == r ? o : r;
                    if (!BoxCollider.Overlap(Corners(a, corners), Corners(b, corners), a, b)) continue;
                    long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
                    now.Add(key);
                    string msg = touching.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter";
                    SendTrigger(a, b, msg);
                }
            foreach (long key in touching.Where(k => !now.Contains(k)).ToArray())
            {
                var a = live.FirstOrDefault(x => x.GetInstanceID() == (int)(key >> 32));
                var b = live.FirstOrDefault(x => x.GetInstanceID() == (int)(uint)key);
                if (a != null && b != null) SendTrigger(a, b, "OnTriggerExit");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static Vector3[] Corners(BoxCollider b, Dictionary<BoxCollider, Vector3[]> known)
        {
            if (!known.TryGetValue(b, out var c)) known[b] = c = b.Corners();
            return c;
        }

        static void SendTrigger(Collider a, Collider b, string msg)
        {
            // Only behaviours that are awake and enabled get trigger messages here; Unity sends
            // OnTrigger messages to disabled behaviours as well.
            foreach (var m in Receivers(a)) if (Runs(m)) Message(m, msg, b);
            foreach (var m in Receivers(b)) if (Runs(m)) Message(m, msg, a);
        }

        // Unity tells the collider's object and, for a child collider of a rigidbody, the rigidbody's object too.
        static MonoBehaviour[] Receivers(Collider c)
        {
            var body = c.attachedRigidbody;
            var gos = body != null && body.gameObject != c.gameObject ? new[] { c.gameObject, body.gameObject } : new[] { c.gameObject };
            return gos.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
        }

        // ---------------------------------------------------------------- destruction

        internal static void DestroyLater(Object obj, float t) { toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        static void DestroyDue()
        {
            var due = toDestroy.Where(p => Time.time >= p.Value).ToArray();
            foreach (var p in due) { toDestroy.Remove(p); if (!p.Key.destroyed) DestroyNow(p.Key); }
        }

        /// <summary>
        /// Destroying a Transform here destroys its whole GameObject; Unity refuses to destroy a
        /// Transform component and logs an error instead.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray().Reverse()) DestroyComponent(c);
                go.transform.SetParentRaw(null);
                go.destroyed = true;
                objects.Remove(go);
                version++;
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.go.components.Remove(c); version++; }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour m && m.awoken && !m.destroyed)
            {
                if (m.enabledSelf && m.go.activeSelf) Message(m, "OnDisable");
                Message(m, "OnDestroy");
                coroutines.RemoveAll(r => r.owner == m);
            }
            c.destroyed = true;
        }

        /// <summary>Application.LoadLevel: every object not kept by DontDestroyOnLoad goes.</summary>
        internal static void UnloadScene()
        {
            foreach (var go in Live().Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) DestroyNow(go);
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is Component comp) return Clone(comp.go, position, rotation) is GameObject copy ? copy.components[comp.go.components.IndexOf(comp)] : null;
            // An Object that is neither a GameObject, a component nor an ICloneableAsset comes
            // back as the original itself; Unity's Instantiate returns a new copy of any Object.
            if (!(original is GameObject source)) return original is ICloneableAsset a ? a.CloneAsset() : original;
            var map = new Dictionary<object, object>();
            var root = CopyHierarchy(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (var c in map.Values.OfType<Component>().ToArray())
                if (loading > 0) loadQueue.Add(c); else Wake(c);
            return root;
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            bool was = buildingPrefab;
            buildingPrefab = false;
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            buildingPrefab = was;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            ct.SetParentRaw(parent);
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            foreach (var c in source.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(copy, nc);
                map[c] = nc;
            }
            foreach (Transform child in st.children.ToArray()) CopyHierarchy(child.gameObject, ct, map);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Attribute.IsDefined(f, typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    if (!engine && !f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // Delegates are shared by reference into the copy; Unity does not serialize delegate
            // fields, so after Instantiate they keep the value the new instance was constructed
            // with.
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (v is Array arr)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (v.GetType().IsValueType && v.GetType().Assembly == typeof(Object).Assembly) return v;
            if (Attribute.IsDefined(v.GetType(), typeof(SerializableAttribute)))
            {
                var copy = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, copy, map);
                return copy;
            }
            // Any other reference type ends up shared by reference between original and copy;
            // Unity serializes only the types it supports, so such a field in a copy keeps the
            // value the new instance was constructed with.
            return v;
        }
    }

    /// <summary>Assets (meshes, materials) that Instantiate copies.</summary>
    internal interface ICloneableAsset { Object CloneAsset(); }

    /// <summary>Marks engine components of which a GameObject holds only one.</summary>
    internal sealed class DisallowMultipleComponentMarker : Attribute { }
}
