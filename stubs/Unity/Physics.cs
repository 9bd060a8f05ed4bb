// Stand-in for the Unity engine (not Unity's code): layers, rays, colliders, Physics.Raycast,
// Rigidbody and Collision. Only ray casts against box colliders (axis-aligned boxes: rotation is
// ignored) and rigidbody motion from velocity and forces (no rotation) exist. There is no gravity,
// no collision simulation and no triggers: the host sends OnCollisionEnter itself through SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly Dictionary<string, int> custom = new Dictionary<string, int>();
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        internal static void Clear() => custom.Clear();

        // Names other than the built-in ones get the next free index from 8 up (kept until Reset).
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = Array.IndexOf(builtIn, layerName);
            if (i >= 0) return i;
            if (custom.TryGetValue(layerName, out i)) return i;
            if (custom.Count >= 24) return -1;
            i = 8 + custom.Count;
            custom[layerName] = i;
            return i;
        }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public struct Ray
    {
        Vector3 o, d;
        public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
        public Vector3 origin => o;
        public Vector3 direction => d;
        public Vector3 GetPoint(float distance) => o + d * distance;
        public override string ToString() => $"Origin: {o}, Dir: {d}";
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    [Serializable]
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Contains(Vector3 p) =>
            p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
    }

    public abstract class Collider : Component
    {
        // Distance along the (normalized) ray, or -1. As in Unity, a ray starting inside the collider misses it.
        internal abstract float Cast(Ray ray, out Vector3 normal);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
        internal override float Cast(Ray ray, out Vector3 normal)
        {
            Bounds b = bounds;
            normal = -ray.direction;
            if (b.Contains(ray.origin)) return -1;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-12f) { if (o < lo || o > hi) return -1; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return -1;
            }
            if (tmin < 0 || axis < 0) return -1;
            var n = Vector3.zero;
            n[axis] = ray.direction[axis] > 0 ? -1 : 1;
            normal = n;
            return tmin;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        // Colliders of active scene objects whose layer is in the mask, nearest first.
        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude < 1e-12f) return hits;
            foreach (var col in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                float d = col.Cast(ray, out var n);
                if (d < 0 || d > maxDistance) continue;
                hits.Add(new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
    }

    public enum ForceMode { Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionY = 4, FreezeRotation = 112
    }

    // Each fixed step: forces, drag (v *= 1 / (1 + drag * dt)), the FreezePositionY constraint, then
    // the transform moves by velocity * dt. No gravity and no turning: angularVelocity is only stored
    // (the game only ever sets it to zero), so FreezeRotation has nothing to stop.
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        [NonSerialized] Vector3 dv;                      // pending velocity change

        // Applied at the next fixed step: Acceleration changes the velocity by force * fixedDeltaTime.
        public void AddForce(Vector3 force, ForceMode mode) => dv += force * Time.fixedDeltaTime;

        internal static void StepAll(float dt)
        {
            foreach (var rb in FindObjectsOfType<Rigidbody>()) rb.Step(dt);
        }

        void Step(float dt)
        {
            Vector3 v = (velocity + dv) * (1f / (1f + drag * dt));
            dv = Vector3.zero;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            velocity = v;
            transform.position += v * dt;
        }
    }

    // Built by the host to send OnCollisionEnter(Collision) through SendMessage.
    public class Collision
    {
        public Collision(GameObject other, Vector3 relativeVelocity)
        {
            gameObject = other;
            this.relativeVelocity = relativeVelocity;
        }
        public GameObject gameObject { get; }
        public Vector3 relativeVelocity { get; }
    }
}
