// Stand-in for the Unity engine (not Unity's code): the player loop. `Engine` is the stand-in's own
// host API (not a Unity API): Reset, Step, Run, Log and OnReset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        public const int DefaultSeed = 12345;

        // Every Debug.Log / LogWarning / LogError line since the last Reset.
        public static readonly List<string> Log = new List<string>();
        // Raised at the end of Reset so that other stand-ins can drop their in-memory state.
        public static event Action OnReset;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        internal class InvokeEntry
        {
            public MonoBehaviour owner; public MethodInfo method;
            public double at; public int frame;
        }

        // Destroys every object (DontDestroyOnLoad ones too) as a scene unload would, then resets
        // time, screen, application, random, layers, resources, coroutines, invokes and tweens.
        public static void Reset(string dataPath)
        {
            var roots = objects.FindAll(g => !g.destroyed && g._transform._parent == null);
            foreach (var g in roots)
            {
                try { DestroyNow(g); }
                catch (Exception e) { Debug.LogException(e); }
            }
            // Objects made during the teardown go too, without callbacks.
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); pendingStart.Clear(); pendingDestroy.Clear(); invokes.Clear();
            Coroutines.Clear();
            DG.Tweening.DOTween.Clear();
            Resources.Clear();
            LayerMask.Clear();
            Time.Reset();
            Screen.Reset();
            Application.Reset();
            Random.InitState(DefaultSeed);
            if (!string.IsNullOrEmpty(dataPath)) Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            Log.Clear();
            OnReset?.Invoke();
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            double left = seconds;
            while (left > 1e-6) { Step(dt); left -= dt; }
        }

        // One frame in Unity's order.
        public static void Step(float dt = 1f / 60f)
        {
            Time.BeginFrame(dt);
            RunStarts();
            Time.fixedAccumulator += Time.deltaTime;
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Coroutines.fixedStep++;
                    ForEachRunning(l => l.fixedUpdate);
                    Rigidbody.StepAll(Time.fixedDeltaTime);
                    Coroutines.RunFixed();
                }
                finally { Time.inFixedStep = false; }
            }
            RunStarts();
            ForEachRunning(l => l.update);
            Coroutines.RunFrame();
            RunInvokes();
            DG.Tweening.DOTween.Update();
            ForEachRunning(l => l.lateUpdate);
            Coroutines.RunEndOfFrame();
            RunDestroys();
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in batch)
                {
                    b.startQueued = false;
                    if (b.destroyed || b.started) continue;
                    if (!b.onEnabled) continue; // queued again at its next OnEnable
                    b.started = true;
                    var m = Life(b.GetType()).start;
                    if (m == null) continue;
                    object r = Call(b, m);
                    if (r is System.Collections.IEnumerator e && !b.destroyed && b.onEnabled) b.StartRoutine(e, null);
                }
            }
        }

        static void ForEachRunning(Func<LifeMethods, MethodInfo> pick)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.destroyed || !b.onEnabled || !b.started) continue;
                var m = pick(Life(b.GetType()));
                if (m != null) Call(b, m);
            }
        }

        static void RunInvokes()
        {
            foreach (var e in invokes.ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (Time.frameCount <= e.frame || Time.timeAsDouble < e.at - 1e-9) continue;
                invokes.Remove(e);
                Call(e.owner, e.method);
            }
        }

        static void RunDestroys()
        {
            var due = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (var g in due) DestroyNow(g);
        }

        // --- Lifecycle ---
        internal class LifeMethods
        {
            public MethodInfo awake, onEnable, start, update, fixedUpdate, lateUpdate, onDisable, onDestroy;
        }
        static readonly Dictionary<Type, LifeMethods> lifeCache = new Dictionary<Type, LifeMethods>();
        internal static LifeMethods Life(Type t)
        {
            if (!lifeCache.TryGetValue(t, out var l))
            {
                l = new LifeMethods
                {
                    awake = FindMethod(t, "Awake", 0), onEnable = FindMethod(t, "OnEnable", 0),
                    start = FindMethod(t, "Start", 0), update = FindMethod(t, "Update", 0),
                    fixedUpdate = FindMethod(t, "FixedUpdate", 0), lateUpdate = FindMethod(t, "LateUpdate", 0),
                    onDisable = FindMethod(t, "OnDisable", 0), onDestroy = FindMethod(t, "OnDestroy", 0),
                };
                lifeCache[t] = l;
            }
            return l;
        }

        // An instance method by name, private ones of base classes too.
        internal static MethodInfo FindMethod(Type t, string name, int paramCount)
        {
            const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(f))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) return m;
            return null;
        }

        /// <summary>
        /// With DoNotWrapExceptions, an exception from Awake, Update or any other method called
        /// here leaves Step, or whatever call led to it, without being wrapped. In ForEachRunning
        /// it also skips the behaviours after the one that threw. Unity instead logs such an
        /// exception and goes on with the other behaviours.
        /// </summary>
        internal static object Call(MonoBehaviour b, MethodInfo m, params object[] args) =>
            m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null);

        // SendMessage: a method with one parameter that receives the value, or with none when there is no value.
        internal static bool CallMessage(MonoBehaviour b, string name, object value)
        {
            var m = FindMethod(b.GetType(), name, value != null ? 1 : 0);
            if (m == null) return false;
            if (value != null) Call(b, m, value);
            else Call(b, m);
            return true;
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and flag.
        internal static void Refresh(MonoBehaviour b)
        {
            if (b.destroyed) return;
            var go = b._go;
            if (!go.IsInScene) { b.onEnabled = false; return; } // assets get no calls at all
            if (!go.activeInHierarchy)
            {
                Coroutines.Stop(b, c => true); // an inactive object runs no coroutines
                if (b.onEnabled)
                {
                    b.onEnabled = false;
                    var d = Life(b.GetType()).onDisable;
                    if (d != null) Call(b, d);
                }
                return;
            }
            var life = Life(b.GetType());
            if (!b.awoken)
            {
                b.awoken = true;
                if (life.awake != null) Call(b, life.awake);
                if (b.destroyed || !go.activeInHierarchy || !go.IsInScene) return;
            }
            if (b._enabled && !b.onEnabled)
            {
                b.onEnabled = true;
                if (!b.started && !b.startQueued) { b.startQueued = true; pendingStart.Add(b); }
                if (life.onEnable != null) Call(b, life.onEnable);
            }
            else if (!b._enabled && b.onEnabled)
            {
                b.onEnabled = false;
                if (life.onDisable != null) Call(b, life.onDisable);
            }
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(Transform t) { list.Add(t._go); foreach (var c in t._children) Walk(c); }
            Walk(root._transform);
            return list;
        }

        internal static void RefreshTree(GameObject root)
        {
            foreach (var g in Tree(root))
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb) Refresh(mb);
        }

        // --- Destruction (now). Callbacks all run even if one throws; the first exception is rethrown. ---
        internal static void DestroyNow(GameObject go)
        {
            if (go is null || go.destroyed) return;
            Exception first = null;
            void Safe(MonoBehaviour b, MethodInfo m)
            {
                if (m == null) return;
                try { Call(b, m); } catch (Exception e) { first ??= e; }
            }
            var tree = Tree(go);
            foreach (var g in tree)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour b && b.onEnabled)
                    {
                        b.onEnabled = false;
                        Coroutines.Stop(b, x => true);
                        Safe(b, Life(b.GetType()).onDisable);
                    }
            foreach (var g in tree)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour b && b.awoken && !b.destroyed) Safe(b, Life(b.GetType()).onDestroy);
            foreach (var g in tree)
            {
                foreach (var c in g.components) MarkDestroyed(c);
                g.destroyed = true;
            }
            go._transform._parent?._children.Remove(go._transform);
            go._transform._parent = null;
            // Every OnDisable and OnDestroy has still run, and the whole tree is marked destroyed,
            // before the first caught exception is rethrown to the caller; Unity would only log
            // it.
            if (first != null) ExceptionDispatchInfo.Capture(first).Throw();
        }

        static void MarkDestroyed(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
            {
                b.onEnabled = false;
                Coroutines.Stop(b, x => true);
                invokes.RemoveAll(e => ReferenceEquals(e.owner, b));
            }
        }
    }
}
