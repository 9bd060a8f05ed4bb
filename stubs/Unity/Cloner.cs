// Stand-in for the Unity engine (not Unity's code): Object.Instantiate of a GameObject.
// The whole tree is copied: names (root + "(Clone)"), tag, layer, active flags, local transforms and
// every component. Script components get their serialized fields copied (Unity's rules, as in
// JsonUtility, plus UnityEngine.Object references); engine components get all their state.
// References to objects inside the copied tree point to the copies; [Serializable] values, arrays
// and lists are deep-copied. The copy is a scene object; its Awake/OnEnable run before returning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static GameObject Instantiate(GameObject srcRoot, Transform parent, Vector3? pos, Quaternion? rot)
        {
            if (srcRoot is null || srcRoot.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var copyRoot = CopyTree(srcRoot._transform, null, map);
            copyRoot.name = srcRoot.name + "(Clone)";
            Transform t = copyRoot._transform, st = srcRoot._transform;
            var srcPos = st.position; var srcRot = st.rotation;
            if (parent != null) t.SetParent(parent, false);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent == null) { t.position = srcPos; t.rotation = srcRot; }

            foreach (var kv in map)
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);

            copyRoot.suspended = false;
            Engine.RefreshTree(copyRoot);
            return copyRoot;
        }

        static GameObject CopyTree(Transform src, Transform parent, Dictionary<Object, Object> map)
        {
            var sg = src._go;
            var g = new GameObject(sg.name, src is RectTransform, parent == null) { tag = sg.tag, layer = sg.layer };
            g.SetActiveRaw(sg.activeSelf);
            map[sg] = g;
            var t = g._transform;
            map[src] = t;
            CopyTransform(src, t);
            if (parent != null) { t._parent = parent; parent._children.Add(t); }
            foreach (var c in sg.components)
                if (!c.destroyed && !(c is Transform)) map[c] = g.CreateComponent(c.GetType());
            foreach (var ch in src._children) CopyTree(ch, t, map);
            return g;
        }

        // Engine state: every field not marked [NonSerialized], declared below Component.
        // Script state: Unity's serialized fields.
        static void CopyFields(Component src, Object dst, Dictionary<Object, Object> map)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool own = t.Assembly == engine;
                foreach (var f in t.GetFields(all))
                    if (own ? !f.IsDefined(typeof(NonSerializedAttribute), false) : JsonUtility.IsSerialized(f))
                        f.SetValue(dst, Copy(f.GetValue(src), map, 0));
            }
        }

        static void CopyTransform(Transform s, Transform d)
        {
            d._localPosition = s._localPosition; d._localRotation = s._localRotation; d._localScale = s._localScale;
            if (s is RectTransform rs && d is RectTransform rd)
            { rd._sizeDelta = rs._sizeDelta; }
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Delegate d: return Rebind(d, map);
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 10) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(Copy(e, map, depth + 1));
                return nl;
            }
            bool own = t.Assembly == engine;
            if (own && t.IsValueType) return v;
            if (!own && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            if (t.Assembly == typeof(object).Assembly) return v;
            // Structs start as a full copy; classes from their parameterless constructor.
            object n = t.IsValueType ? v : JsonUtility.New(t);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var fields = own ? new List<FieldInfo>(t.GetFields(all)) : JsonUtility.SerializedFields(t);
            if (own) fields.RemoveAll(f => f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral);
            foreach (var f in fields) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
            return n;
        }

        // A listener bound to an object of the copied tree is bound to its copy.
        static Delegate Rebind(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                var p = part;
                if (p.Target is Object o && map.TryGetValue(o, out var copy) && !p.Method.IsStatic)
                    p = Delegate.CreateDelegate(p.GetType(), copy, p.Method);
                result = Delegate.Combine(result, p);
            }
            return result;
        }
    }
}
