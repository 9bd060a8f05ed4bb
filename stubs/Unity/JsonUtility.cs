// Stand-in for the Unity engine (not Unity's code): JsonUtility on top of System.Text.Json, with
// Unity's rules: fields only (public ones and [SerializeField] non-public ones; never properties,
// static, readonly or [NonSerialized] fields), enums as numbers, [Serializable] classes and structs,
// arrays and List<T>; fields typed as UnityEngine.Object, delegates and other types Unity cannot
// serialize (dictionaries, interfaces, ...) are skipped. Missing JSON members keep the values set by
// the parameterless constructor; unknown members are ignored.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions compact = Make();

        static JsonSerializerOptions Make()
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(Modify);
            return new JsonSerializerOptions
            {
                IncludeFields = true,
                NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
                TypeInfoResolver = resolver,
            };
        }

        static void Modify(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            Type t = info.Type;
            info.Properties.Clear();
            foreach (var f in SerializedFields(t))
            {
                if (typeof(Object).IsAssignableFrom(ElementType(f.FieldType))) continue;
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                var field = f;
                p.Get = o => field.GetValue(o);
                p.Set = (o, v) => field.SetValue(o, v);
                info.Properties.Add(p);
            }
            if (!t.IsValueType && !t.IsAbstract) info.CreateObject = () => New(t);
        }

        // A class instance from its parameterless constructor (private ones too), else without one.
        internal static object New(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return t;
        }

        // Unity's serialized fields of a type, base classes first (a hidden field keeps the derived one).
        internal static List<FieldInfo> SerializedFields(Type t)
        {
            var chain = new List<Type>();
            for (var b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType) chain.Insert(0, b);
            var byName = new Dictionary<string, int>();
            var list = new List<FieldInfo>();
            foreach (var b in chain)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    if (byName.TryGetValue(f.Name, out int i)) list[i] = f;
                    else { byName[f.Name] = list.Count; list.Add(f); }
                }
            return list;
        }
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);

        // The types Unity serializes in a field.
        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }
        static bool IsSerializableElement(Type e) =>
            !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e);

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), compact);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonSerializer.Deserialize(json, type, compact);
        }
    }
}
