// Stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Tags here are free strings that may be set or searched with any value, whereas Unity throws
    /// for a tag that is not defined in its tag list.
    /// </summary>
    public sealed class GameObject : Object {
        internal List<Component> _comps = new List<Component>();
        internal bool _asset, _keep, _active = true;

        public Transform transform { get; internal set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform._parent is null || transform._parent.gameObject.activeInHierarchy);

        internal GameObject(bool raw) { }
        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) {
            _name = name;
            _asset = Engine.InAssets;
            if (!_asset) Engine.gos.Add(this);
            Attach(new Transform());
            foreach (var t in components) AddComponent(t);
        }

        public void SetActive(bool value) {
            if (_active == value) return;
            _active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in r.types) if (GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            // Any Transform type replaces the current transform here; Unity refuses a second plain
            // Transform and swaps in only a RectTransform.
            if (c is Transform tr) { ReplaceTransform(tr); return tr; }
            Attach(c);
            Engine.Wake(c);
            return c;
        }

        internal void Attach(Component c) {
            c._go = this;
            _comps.Add(c);
            if (c is Transform t) transform = t;
            if (!_asset) Engine.comps.Add(c);
        }

        // A RectTransform takes the place of the plain Transform, keeping parent, children and pose.
        void ReplaceTransform(Transform n) {
            var old = transform;
            n._parent = old._parent;
            n._children = old._children;
            n.localPosition = old.localPosition; n.localRotation = old.localRotation; n.localScale = old.localScale;
            foreach (var ch in n._children) ch._parent = n;
            if (n._parent is not null) n._parent._children[n._parent._children.IndexOf(old)] = n;
            _comps.Remove(old);
            old._dead = true;
            Attach(n);
        }

        public Component GetComponent(Type type) => _comps.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => _comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            Tree(includeInactive).SelectMany(g => g._comps).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree(includeInactive).SelectMany(g => g._comps).OfType<T>().ToArray();

        List<GameObject> Tree(bool inactive) {
            var l = new List<GameObject>();
            void Walk(GameObject g) {
                if (!inactive && !g.activeInHierarchy) return;
                l.Add(g);
                foreach (var c in g.transform._children) Walk(c.gameObject);
            }
            Walk(this);
            return l;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        static IEnumerable<GameObject> Live => Engine.gos.Where(g => !g._dead && g.activeInHierarchy);
        /// <summary>
        /// Matches the whole name only; Unity's Find also reads a name holding '/' as a path down
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Live.FirstOrDefault(g => g._name == name);
        public static GameObject FindWithTag(string tag) => Live.FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(g => g.tag == tag).ToArray();
    }
}
