// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and the script attributes.
using System;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject _go { get; set; }
        public GameObject gameObject => _go;
        public Transform transform => _go.transform;
        public string tag { get => _go.tag; set => _go.tag = value; }
        public bool CompareTag(string tag) => _go.tag == tag;
        public Component GetComponent(Type type) => _go.GetComponent(type);
        public T GetComponent<T>() => _go.GetComponent<T>();
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component {
        bool _enabled = true;
        public bool enabled {
            get => _enabled;
            set {
                if (_enabled == value) return;
                _enabled = value;
                if (value) Engine.Wake(this); else Engine.Sleep(this);
            }
        }
        public bool isActiveAndEnabled => _enabled && _go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        // _on: OnEnable delivered and no OnDisable since
        internal bool _awake { get; set; }
        internal bool _on { get; set; }
        internal bool _started { get; set; }

        public void Invoke(string methodName, float time) => Engine.AddCall(this, methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.AddCall(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelCalls(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelCalls(this, methodName);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>
    /// Drops the header text; Unity's HeaderAttribute keeps it in its header field for the
    /// Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    /// <summary>
    /// Drops the height; Unity's SpaceAttribute keeps it in its height field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        public readonly Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }
}
