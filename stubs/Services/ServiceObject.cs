// Helper for the service stand-ins (MoPub, Google Analytics, Google cloud save): the lazy singleton
// that such services keep on an object of their own. Local code only.
using UnityEngine;

namespace PluginStandIns
{
    internal static class ServiceObject
    {
        /// <summary>The live instance in field, or a new one on a new DontDestroyOnLoad object when it is missing or destroyed.</summary>
        internal static T Get<T>(ref T field, string name) where T : MonoBehaviour
        {
            if (field == null)
            {
                GameObject go = new GameObject(name);
                Object.DontDestroyOnLoad(go);
                field = go.AddComponent<T>();
            }
            return field;
        }
    }
}
