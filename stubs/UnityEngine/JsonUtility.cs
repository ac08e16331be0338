// Stand-in for the Unity engine: JsonUtility with Unity's rules (public and [SerializeField] fields of
// [Serializable] types, enums as numbers, lists and arrays), read and written through System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine {
    /// <summary>
    /// A number, string, list or array may be the top-level value here and is written or read
    /// directly, whereas Unity does not support passing a primitive type or an array directly to
    /// JsonUtility.
    /// </summary>
    public static class JsonUtility {
        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => Read(JsonNode.Parse(json), type);

        internal static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static Type Element(Type t) => t.IsArray ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool Serializable(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || (t.IsArray && t.GetArrayRank() != 1)) return false;
            var e = Element(t);
            return e != null ? Element(e) == null && Serializable(e) : t.IsDefined(typeof(SerializableAttribute), false);
        }

        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type t) {
            if (cache.TryGetValue(t, out var fs)) return fs;
            var chain = new List<Type>();
            for (var x = t; x != null && x != typeof(object) && x != typeof(ValueType); x = x.BaseType) chain.Insert(0, x);
            return cache[t] = chain.SelectMany(x => x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    && Serializable(f.FieldType)).ToArray();
        }

        static JsonNode Write(object v, Type t) {
            var e = Element(t);
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
            if (t.IsPrimitive || t == typeof(string)) return JsonSerializer.SerializeToNode(v ?? "", t);
            if (e != null) {
                var a = new JsonArray();
                if (v != null) foreach (var x in (IList)v) a.Add(Write(x, e));
                return a;
            }
            v ??= New(t);
            var o = new JsonObject();
            foreach (var f in Fields(t)) o[f.Name] = Write(f.GetValue(v), f.FieldType);
            return o;
        }

        static object Read(JsonNode n, Type t) {
            var e = Element(t);
            if (t.IsEnum) return Enum.ToObject(t, n.Deserialize<long>());
            if (t.IsPrimitive || t == typeof(string)) return n.Deserialize(t);
            if (e != null) {
                var items = (n as JsonArray)?.Select(x => Read(x, e)).ToArray() ?? new object[0];
                if (t.IsArray) { var a = Array.CreateInstance(e, items.Length); for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            var o = New(t);
            if (n is JsonObject jo)
                foreach (var f in Fields(t))
                    if (jo.TryGetPropertyValue(f.Name, out var fv) && fv != null) f.SetValue(o, Read(fv, f.FieldType));
            return o;
        }
    }
}
