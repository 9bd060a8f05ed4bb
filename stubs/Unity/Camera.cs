// Stand-in for the Unity engine (not Unity's code): Camera (projection maths only, no rendering).
// The camera looks along its transform's forward; viewport (0,0) is bottom-left, (1,1) top-right;
// screen points are viewport points times the screen size. Only the orthographic projection is
// computed (the scene's camera is orthographic); `orthographic` is stored, not read.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;

        public float aspect => Screen.height > 0 ? Screen.width / (float)Screen.height : 1f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // The first enabled camera on an active scene object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var cam in FindObjectsOfType<Camera>())
                    if (cam.enabled && cam.gameObject.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = orthographicSize;
            if (Math.Abs(h) < 1e-12f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = orthographicSize;
            var local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Math.Max(1, pixelWidth), p.y / Math.Max(1, pixelHeight), p.z);

        // From the near plane along forward.
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(origin, transform.forward);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
    }
}
