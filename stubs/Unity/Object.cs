// Stand-in for the Unity engine (not Unity's code): Object, ScriptableObject and the script attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objName;
        internal virtual void SetName(string v) => objName = v ?? "";
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null, bn = b is null;
            if (an && bn) return true;
            if (an) return b.destroyed;
            if (bn) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        // --- Instantiate: GameObjects only (the game copies no lone component) ---
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Clone(original, parent, position, rotation);
        /// <summary>
        /// Only a GameObject can be cloned here: passing a component makes the cast throw
        /// InvalidCastException. Unity would copy the component's GameObject and return the
        /// matching component of the copy.
        /// </summary>
        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object =>
            (T)(Object)Cloner.Instantiate((GameObject)(Object)original, parent, position, rotation);

        // --- Destroy: GameObjects only (the game destroys no lone component), deferred to the end of the frame ---
        public static void Destroy(GameObject obj)
        {
            if (obj is null || obj.destroyed) return;
            Engine.pendingDestroy.Add(obj);
        }
        // Nothing to do: no scene is unloaded, and Engine.Reset destroys these objects too.
        public static void DontDestroyOnLoad(Object target) { }

        // --- Find: scene objects only (prefab assets are ignored) ---
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object =>
            (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (var o in FindAll(type, includeInactive)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (var o in FindAll(typeof(T), includeInactive)) list.Add((T)o);
            return list.ToArray();
        }

        static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.IsInScene || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    // AddComponent adds the required components first when they are missing.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// This stub has only the single-type constructor and field, so each attribute names one
        /// required type. Unity also has constructors that take two or three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
