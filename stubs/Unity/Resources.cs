// Stand-in for the Unity engine (not Unity's code): Resources, placeholders for art assets,
// AudioSource (timing only, no sound).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static void Clear() { registered.Clear(); loaded.Clear(); }

        // Stand-in's own API for the host: makes an asset (a GameObject.CreatePrefab root) loadable under a path.
        public static void Register(string path, Object asset) => registered[path] = asset;

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        // A registered asset; else a ScriptableObject read from <app dir>/Resources/<path>.json; else null.
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var a)) return type.IsInstanceOfType(a) ? a : null;
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
            if (loaded.TryGetValue(path, out var cached)) return type.IsInstanceOfType(cached) ? cached : null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var so = (Object)JsonUtility.FromJson(File.ReadAllText(file), type);
            so.name = Path.GetFileName(path);
            loaded[path] = so;
            return so;
        }
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }

    // isPlaying: from Play until Stop. The clips hold no sound (length 0), so a source that does not
    // loop plays only for the frame of Play.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        [NonSerialized] bool playing;
        [NonSerialized] int startFrame;

        public bool isPlaying => playing && clip != null && (loop || Time.frameCount == startFrame);

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            playing = true; startFrame = Time.frameCount;
        }
        public void Stop() { playing = false; }
    }
}
