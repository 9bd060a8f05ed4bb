// Stands in for the EZObjectPools plug-in's pool component (namespace EZObjectPools).
// Plain local replacement: PoolSize inactive copies of Template, children of the pool's transform,
// made in Start or on the first call that needs them if that comes before Start.
using System.Collections.Generic;
using UnityEngine;

namespace EZObjectPools
{
    public class EZObjectPool : MonoBehaviour
    {
        public string PoolName;
        public GameObject Template;
        public int PoolSize;
        public bool AutoResize;

        private List<GameObject> copies;

        private void Start() { EnsureCopies(); }

        private void EnsureCopies()
        {
            if (copies != null) return;
            copies = new List<GameObject>();
            if (Template == null) return;
            for (int i = 0; i < PoolSize; i++) AddCopy();
        }

        private GameObject AddCopy()
        {
            GameObject copy = Instantiate(Template, transform);
            copy.SetActive(false);
            copies.Add(copy);
            return copy;
        }

        /// <summary>
        /// Places and activates the first inactive copy. When all are busy, AutoResize makes one more;
        /// otherwise obj is null and the result false.
        /// </summary>
        public bool TryGetNextObject(Vector3 pos, Quaternion rot, out GameObject obj)
        {
            EnsureCopies();
            copies.RemoveAll(c => c == null);
            obj = copies.Find(c => !c.activeSelf);
            if (obj == null && AutoResize && Template != null) obj = AddCopy();
            if (obj == null) return false;
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            obj.SetActive(true);
            return true;
        }

        public void TryGetNextObject(Vector3 pos, Quaternion rot) { TryGetNextObject(pos, rot, out GameObject _); }

        /// <summary>Deactivates every copy.</summary>
        public void AllInActive()
        {
            EnsureCopies();
            foreach (GameObject copy in copies)
                if (copy != null) copy.SetActive(false);
        }
    }
}
