// Stand-in for the Unity engine: the harness the start program and the tests drive (frame loop,
// prefab assets, scenes, input) and the engine's object bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        public static float FrameDelta = 1 / 30f;
        public static bool QuitRequested;

        internal static readonly List<GameObject> gos = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static int scene = -1, pendingScene = -1;
        internal static bool InAssets => assetDepth > 0;
        static int assetDepth;
        static bool loading;
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<(Object o, float t)> doomedLater = new List<(Object, float)>();
        static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        static GameObject pressed;

        class Scope : IDisposable { public void Dispose() => assetDepth--; }
        public static IDisposable Assets() { assetDepth++; return new Scope(); }

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        public static void LoadScene(int index) {
            foreach (var g in gos.ToArray())
                if (!g._dead && g.transform._parent is null && !g._keep) Kill(g);
            Prune();
            scene = index;
            loading = true;
            try { scenes[index](); } finally { loading = false; }
            foreach (var c in comps.ToArray()) Wake(c);
            Flush();
        }

        public static void PressKeys(params KeyCode[] keys) => Input.Press(keys);
        public static void SetPointer(Vector2 screenPosition, bool down) => Input.Pointer(screenPosition, down);

        public static void Run(float seconds) {
            for (float t = 0; t < seconds - 1e-4f; t += FrameDelta) Step();
        }

        public static void Step() {
            Time.Advance(FrameDelta);
            while (starts.Count > 0) {
                var l = starts.ToArray();
                starts.Clear();
                foreach (var mb in l)
                    if (!mb._started && mb._on && !mb._dead) { mb._started = true; Send(mb, "Start"); }
            }
            if (Input._pressed) {
                var cam = Camera.main;
                pressed = cam ? Physics2D.TopAt(cam.ScreenToWorldPoint(Input.mousePosition))?.gameObject : null;
                if (pressed) SendAll(pressed, "OnMouseDown", null, false);
            }
            if (Input._released) {
                if (pressed) SendAll(pressed, "OnMouseUp", null, false);
                pressed = null;
            }
            Broadcast("Update");
            RunCalls();
            // Physics steps once per frame, after Update and the Invoke calls; Unity steps physics
            // on its fixed timestep before Update, which can be more or fewer than once a frame.
            Physics2D.Step();
            Broadcast("LateUpdate");
            foreach (var cam in comps.OfType<Camera>().ToArray())
                if (!cam._dead && cam.isActiveAndEnabled) SendAll(cam.gameObject, "OnPostRender", null, true);
            for (int i = doomedLater.Count - 1; i >= 0; i--)
                if (doomedLater[i].t <= Time.time) { Destroy(doomedLater[i].o, 0); doomedLater.RemoveAt(i); }
            Flush();
            if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadScene(s); }
            Prune();
            Input.EndFrame();
        }

        public static void Reset() {
            foreach (var g in gos) g._dead = true;
            foreach (var c in comps) c._dead = true;
            gos.Clear(); comps.Clear(); doomed.Clear(); doomedLater.Clear(); starts.Clear(); calls.Clear(); scenes.Clear();
            scene = pendingScene = -1;
            assetDepth = 0; loading = false; QuitRequested = false; FrameDelta = 1 / 30f; pressed = null;
            Input.Reset(); Resources.Clear(); Time.Reset(); Camera.ClearCache(); Physics2D.Reset();
        }

        // ---- lifecycle messages
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type t, string name) {
            if (!methods.TryGetValue((t, name), out var m)) {
                for (var x = t; m == null && x != null; x = x.BaseType)
                    m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(i => i.Name == name && !i.IsGenericMethod && i.GetParameters().Length <= 1);
                methods[(t, name)] = m;
            }
            return m;
        }

        internal static bool Send(MonoBehaviour mb, string name, object arg = null) {
            var m = Method(mb.GetType(), name);
            if (m == null) return false;
            try {
                m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
            } catch (Exception e) {
                Debug.LogException(e);
            }
            return true;
        }

        internal static void SendAll(GameObject g, string name, object arg, bool enabledOnly) {
            foreach (var c in g._comps.ToArray())
                if (c is MonoBehaviour mb && !mb._dead && (enabledOnly ? mb._on : mb._awake)) Send(mb, name, arg);
        }

        static void Broadcast(string name) {
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour mb && mb._started && mb._on && !mb._dead) Send(mb, name);
        }

        // Awake (once) and OnEnable for a component whose object is live, active and in the scene.
        internal static void Wake(Component c) {
            if (loading || c._dead || c._go._asset || c is not MonoBehaviour mb || !c._go.activeInHierarchy) return;
            if (!mb._awake) { mb._awake = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb._on && !mb._dead && c._go.activeInHierarchy) {
                mb._on = true;
                Send(mb, "OnEnable");
                if (!mb._started) starts.Add(mb);
            }
        }

        internal static void Sleep(Component c) {
            if (c is MonoBehaviour mb && mb._on) { mb._on = false; Send(mb, "OnDisable"); }
        }

        static List<GameObject> Tree(GameObject g, List<GameObject> acc) {
            acc.Add(g);
            foreach (var t in g.transform._children) Tree(t.gameObject, acc);
            return acc;
        }

        static Component[] TreeComps(GameObject g) =>
            Tree(g, new List<GameObject>()).SelectMany(x => x._comps).OrderBy(c => c._id).ToArray();

        // After the active state of a hierarchy changed: wake or put to sleep every component in it.
        internal static void Refresh(GameObject g) {
            foreach (var c in TreeComps(g))
                if (c._go.activeInHierarchy) Wake(c); else Sleep(c);
        }

        internal static IEnumerable<Object> FindAll(Type type) => type == typeof(GameObject)
            ? gos.Where(g => !g._dead && g.activeInHierarchy)
            : comps.Where(c => !c._dead && type.IsInstanceOfType(c) && c._go.activeInHierarchy);

        // ---- destruction
        internal static void Destroy(Object o, float t) {
            if (Object.Dead(o)) return;
            if (t > 0) doomedLater.Add((o, Time.time + t));
            else if (!doomed.Contains(o)) doomed.Add(o);
        }

        static void Flush() {
            while (doomed.Count > 0) {
                var l = doomed.ToArray();
                doomed.Clear();
                foreach (var o in l) Kill(o);
            }
        }

        static void Kill(Object o) {
            if (o._dead) return;
            // A Transform is silently skipped here; Unity refuses to destroy a Transform and logs
            // an error.
            if (o is Transform) return;
            if (o is Component one) {
                Sleep(one);
                if (one is MonoBehaviour m && m._awake) Send(m, "OnDestroy");
                one._go._comps.Remove(one);
                one._dead = true;
                return;
            }
            if (o is not GameObject g) { o._dead = true; return; }
            var all = Tree(g, new List<GameObject>());
            var cs = TreeComps(g);
            foreach (var c in cs) Sleep(c);
            foreach (var c in cs) if (c is MonoBehaviour m && m._awake) Send(m, "OnDestroy");
            g.transform._parent?._children.Remove(g.transform);
            foreach (var x in all) x._dead = true;
            foreach (var c in cs) c._dead = true;
        }

        static void Prune() {
            gos.RemoveAll(g => g._dead);
            comps.RemoveAll(c => c._dead);
        }

        // ---- Invoke / InvokeRepeating on game time
        class Call { public MonoBehaviour target; public string method; public float due, repeat; }
        static readonly List<Call> calls = new List<Call>();

        internal static void AddCall(MonoBehaviour mb, string method, float delay, float repeat) =>
            calls.Add(new Call { target = mb, method = method, due = Time.time + delay, repeat = repeat });
        internal static void CancelCalls(MonoBehaviour mb, string method) =>
            calls.RemoveAll(c => c.target == (object)mb && (method == null || c.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) =>
            calls.Exists(c => c.target == (object)mb && c.method == method);

        static void RunCalls() {
            foreach (var c in calls.Where(c => c.due <= Time.time).OrderBy(c => c.due).ToArray()) {
                if (!calls.Contains(c)) continue;
                if (c.repeat > 0) c.due += c.repeat; else calls.Remove(c);
                if (c.target._dead) { calls.Remove(c); continue; }
                if (!c.target._go.activeInHierarchy) continue;
                if (!Send(c.target, c.method)) Debug.LogError($"Trying to Invoke method: {c.target.GetType().Name}.{c.method} couldn't be called.");
            }
        }

        // ---- Instantiate: deep copy of the hierarchy, references inside it remapped to the copies
        static readonly object Keep = new object();
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object orig, Transform parent, bool place, Vector3 pos, Quaternion rot) {
            if (Object.Dead(orig)) throw new ArgumentException("The Object you want to instantiate is null.");
            var root = orig as GameObject ?? (orig as Component)?.gameObject;
            if (root is null) return orig.Copy();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var all = Tree(root, new List<GameObject>());
            var made = new List<Object>();
            foreach (var g in all) {
                var n = new GameObject(true);
                map[g] = n; made.Add(n);
                foreach (var c in g._comps) {
                    var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    map[c] = nc; made.Add(nc);
                }
            }
            foreach (var g in all) {
                var n = (GameObject)map[g];
                CopyFields(g, n, map);
                n._name = g._name;
                n._asset = InAssets; n._keep = false;
                foreach (var c in g._comps) CopyFields(c, map[c], map);
            }
            var ng = (GameObject)map[root];
            ng._name += "(Clone)";
            var t = ng.transform;
            t._parent = null;
            if (parent is not null) { t._parent = parent; parent._children.Add(t); }
            else if (place) { t.localPosition = pos; t.localRotation = rot; }
            else { t.localPosition = root.transform.position; t.localRotation = root.transform.rotation; }
            if (!InAssets)
                foreach (var o in made) if (o is GameObject g) gos.Add(g); else comps.Add((Component)o);
            Refresh(ng);
            return (Object)map[orig];
        }

        /// <summary>
        /// Gathers every instance field, private and non-serialized ones too, so a clone gets
        /// copies of fields that Unity's Instantiate would not serialize and would leave as the new
        /// object's constructor set them.
        /// </summary>
        static FieldInfo[] Fields(Type t) {
            if (!fieldCache.TryGetValue(t, out var fs)) {
                var l = new List<FieldInfo>();
                for (var x = t; x != null && x != typeof(object); x = x.BaseType)
                    if (x != typeof(Object) && x != typeof(MonoBehaviour))
                        l.AddRange(x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                fieldCache[t] = fs = l.ToArray();
            }
            return fs;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map) {
            foreach (var f in Fields(src.GetType())) {
                var v = Map(f.GetValue(src), map);
                if (v != Keep) f.SetValue(dst, v);
            }
        }

        // Values as Unity's serializer copies them; Keep = not serialized, the copy keeps its own value.
        static object Map(object v, Dictionary<object, object> map) {
            // A null stays null; Unity's serializer fills a null field of a serializable class
            // with a new instance.
            if (v == null || v is string || v is ValueType) return v;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Object) return v;
            var t = v.GetType();
            if (t.IsArray && t.GetArrayRank() == 1) {
                var a = (Array)v;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = a.GetValue(i); var me = Map(e, map); n.SetValue(me == Keep ? e : me, i); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var me = Map(e, map); n.Add(me == Keep ? e : me); }
                return n;
            }
            // A delegate bound to an object inside the copied hierarchy is rebound to that
            // object's copy, and any other delegate is shared as is; Unity does not serialize
            // plain delegate fields, so its clone keeps its own value.
            if (v is Delegate d) return d.Target != null && map.TryGetValue(d.Target, out var target) ? Delegate.CreateDelegate(t, target, d.Method) : v;
            if (!t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System"))
                return Keep;
            var c = JsonUtility.New(t);
            // An instance reached twice is cloned once and the clone is shared; Unity's serializer
            // gives each field a separate copy.
            map[v] = c;
            CopyFields(v, c, map);
            return c;
        }
    }
}
