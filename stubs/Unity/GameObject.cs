// Stand-in for the Unity engine (not Unity's code): GameObject.
// A GameObject is a scene object unless its root was made by GameObject.CreatePrefab (an asset:
// its components get no lifecycle calls and the Find functions skip it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool isPrefabRoot;   // asset root (stand-in's own notion)
        internal bool suspended;      // being built by Instantiate: no lifecycle yet
        bool active = true;
        string _tag = "Untagged";

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
            : this(name, Array.Exists(components, t => t == typeof(RectTransform)), false)
        {
            foreach (var t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool suspended)
        {
            this.name = name;
            this.suspended = suspended;
            AttachTransform(rect ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }
        void AttachTransform(Transform t)
        {
            t._go = this;
            _transform = t;
            components.Insert(0, t);
        }

        // Stand-in's own API: a prefab asset root, not in the scene. Anything parented under it is
        // part of the asset. Instantiate it (or register it with Resources.Register) to use it.
        public static GameObject CreatePrefab(string name) => new GameObject(name) { isPrefabRoot = true };

        public Transform transform => _transform;
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
        public bool CompareTag(string t) => _tag == t;
        /// <summary>
        /// Any int is stored as the layer in this stub. Unity accepts only layers 0 to 31 and
        /// rejects other values with an error.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = _transform; t != null; t = t._parent) if (!t._go.active) return false;
                return true;
            }
        }
        internal bool IsInScene
        {
            get
            {
                Transform t = _transform;
                while (true)
                {
                    if (t._go.suspended) return false;
                    if (t._parent == null) return !t._go.isPrefabRoot;
                    t = t._parent;
                }
            }
        }
        internal void SetActiveRaw(bool value) => active = value;
        /// <summary>
        /// On an object whose destruction has already been processed, this stub returns without
        /// doing anything. Unity throws a MissingReferenceException when a destroyed GameObject is
        /// used.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            Engine.RefreshTree(this);
        }

        // Replace the Transform by a RectTransform in place (same parent, children and local values).
        internal RectTransform EnsureRectTransform()
        {
            if (_transform is RectTransform rt) return rt;
            var old = _transform;
            rt = new RectTransform { _go = this, _localPosition = old._localPosition, _localRotation = old._localRotation, _localScale = old._localScale };
            rt._parent = old._parent;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            foreach (var c in old._children) { rt._children.Add(c); c._parent = rt; }
            old._children.Clear();
            old._parent = null;
            old.destroyed = true;
            components[0] = rt;
            _transform = rt;
            return rt;
        }

        // --- Components ---
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return EnsureRectTransform();
            if (typeof(Transform).IsAssignableFrom(type)) return _transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError($"AddComponent: cannot add '{type.Name}' to '{name}'");
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var req = rc.m_Type0;
                if (req == typeof(RectTransform)) EnsureRectTransform();
                else if (GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
            }
            var c = CreateComponent(type);
            if (c is MonoBehaviour mb) Engine.Refresh(mb);
            return c;
        }
        internal Component CreateComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var l = Collect<T>(includeInactive, true);
            return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>() => Collect<T>(false, false).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t._parent)
            {
                if (!t._go.activeInHierarchy) continue;
                var c = t._go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        List<T> Collect<T>(bool includeInactive, bool firstOnly)
        {
            var list = new List<T>();
            void Visit(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                foreach (var c in g.components)
                    if (!c.destroyed && c is T t) { list.Add(t); if (firstOnly) return; }
                foreach (var ch in g._transform._children)
                {
                    if (firstOnly && list.Count > 0) return;
                    Visit(ch._go);
                }
            }
            Visit(this);
            return list;
        }

        // --- Messages: every MonoBehaviour of the object, private methods too ---
        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            bool found = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) found |= Engine.CallMessage(mb, methodName, value);
            if (!found)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        // --- Find: active scene objects ---
        public static GameObject Find(string name) =>
            Engine.objects.Find(g => !g.destroyed && g.name == name && g.IsInScene && g.activeInHierarchy);
    }
}
