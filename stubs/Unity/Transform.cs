// Stand-in for the Unity engine (not Unity's code): Transform and RectTransform.
// Local position/rotation/scale are stored; world values go through the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value.normalized; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        /// <summary>
        /// Read-only here, like eulerAngles and right below, while Unity's Transform lets all three
        /// be set.
        /// </summary>
        public Vector3 localEulerAngles => _localRotation.eulerAngles;

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = (_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value).normalized;
        }
        public Vector3 eulerAngles => rotation.eulerAngles;
        // Product of the scales up the chain (rotation between levels is not taken into account).
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = _localRotation * Vector3.Scale(_localScale, p) + _localPosition;
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = _parent == null ? p : _parent.InverseTransformPoint(p);
            return DivScale(Quaternion.Inverse(_localRotation) * (v - _localPosition));
        }
        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 r = _localRotation * Vector3.Scale(_localScale, v);
            return _parent == null ? r : _parent.TransformVector(r);
        }
        Vector3 DivScale(Vector3 v) => new Vector3(_localScale.x == 0 ? 0 : v.x / _localScale.x,
            _localScale.y == 0 ? 0 : v.y / _localScale.y, _localScale.z == 0 ? 0 : v.z / _localScale.z);

        // --- Hierarchy ---
        public Transform parent { get => _parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || (p != null && p.IsChildOf(this)))
            {
                Debug.LogError($"SetParent: '{name}' cannot be parented under itself or its child");
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            Engine.RefreshTree(_go);
        }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t._parent) if (ReferenceEquals(t, p)) return true;
            return false;
        }
        // Direct children by name; "a/b" walks a path.
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                cur = cur._children.Find(c => c.name == part);
                if (cur == null) return null;
            }
            return cur;
        }
        /// <summary>
        /// A root gives 0 and SetSiblingIndex leaves it in place here, while Unity orders root
        /// objects among the scene's roots.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            var l = _parent._children;
            l.Remove(this);
            l.Insert(Math.Clamp(index, 0, l.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 _sizeDelta = new Vector2(100, 100);

        internal RectTransform() { }

        // No layout: the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get => new Vector2(_localPosition.x, _localPosition.y);
            set => _localPosition = new Vector3(value.x, value.y, _localPosition.z);
        }
        public Vector3 anchoredPosition3D { get => _localPosition; set => _localPosition = value; }
        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
    }
}
