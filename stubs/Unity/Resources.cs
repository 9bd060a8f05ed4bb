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

        // Stand-in's own API for the host: makes an asset loadable under a path. A GameObject
        // becomes a prefab asset (its components stop getting lifecycle calls).
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go && go.IsInScene)
            {
                if (go.transform.parent != null) go.transform.SetParent(null, true);
                go.isPrefabRoot = true;
                Engine.RefreshTree(go);
            }
            registered[path] = asset;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        // A registered asset; else a ScriptableObject read from <app dir>/Resources/<path>.json; else null.
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var a))
            {
                if (type.IsInstanceOfType(a)) return a;
                if (a is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
                return null;
            }
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
            if (loaded.TryGetValue(path, out var cached)) return type.IsInstanceOfType(cached) ? cached : null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var so = ScriptableObject.CreateInstance(type);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
            so.name = Path.GetFileName(path);
            loaded[path] = so;
            return so;
        }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public Texture() { }
        public Texture(string name, int width = 0, int height = 0) { this.name = name; this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(string name, int width = 0, int height = 0) : base(name, width, height) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Sprite() { }
        public Sprite(string name, float width = 0, float height = 0) { this.name = name; rect = new Rect(0, 0, width, height); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public Material() { }
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name = "", float length = 0f) { this.name = name; this.length = length; }
    }

    // isPlaying: true after Play until Stop, Pause or until the clip's length of scaled time has
    // passed (a clip of length 0 plays for the frame of Play); a looping source plays until stopped.
// Pause stops the clip (there is no UnPause).
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        float _volume = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        [NonSerialized] bool playing;
        [NonSerialized] double startTime;
        [NonSerialized] int startFrame;
        [NonSerialized] double oneShotEnd = -1;
        [NonSerialized] int oneShotFrame = -1;

        static double Now => Time.timeAsDouble;
        double Length => clip == null ? 0 : clip.length / Math.Max(0.01f, Math.Abs(pitch));

        public bool isPlaying
        {
            get
            {
                bool main = playing && clip != null && (loop || Time.frameCount == startFrame || Now - startTime < Length);
                bool shot = oneShotFrame == Time.frameCount || Now < oneShotEnd;
                return main || shot;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            playing = true; startTime = Now; startFrame = Time.frameCount;
        }
        public void Stop() { playing = false; oneShotEnd = -1; oneShotFrame = -1; }
        public void Pause() => playing = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            oneShotFrame = Time.frameCount;
            oneShotEnd = Math.Max(oneShotEnd, Now + clip.length);
        }
    }
}
