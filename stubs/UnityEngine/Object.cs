// Stand-in for the Unity engine: Object, the base of everything the engine owns.
using System;
using System.Linq;

namespace UnityEngine {
    public class Object {
        // Engine state as properties: their private backing fields stay hidden from reflection over scripts.
        internal static int _next;
        internal int _id { get; set; } = ++_next;
        internal bool _dead { get; set; }
        internal string _name { get; set; } = "";

        public string name {
            get => this is Component c ? c.gameObject._name : _name;
            set { if (this is Component c) c.gameObject._name = value; else _name = value; }
        }

        internal static bool Dead(Object o) => o is null || o._dead;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => Dead(this) ? "null" : $"{name} ({GetType().FullName})";

        internal Object Copy() { var o = (Object)MemberwiseClone(); o._id = ++_next; return o; }

        public static Object Instantiate(Object original) => Engine.Clone(original, null, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Engine.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);

        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target) {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (Dead(go)) return;
            var t = go.transform;
            while (t._parent is not null) t = t._parent;
            t.gameObject._keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.FindAll(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type) {
            var found = Engine.FindAll(type).ToArray();
            var a = Array.CreateInstance(type, found.Length);
            Array.Copy(found, a, found.Length);
            return (Object[])a;
        }
    }
}
