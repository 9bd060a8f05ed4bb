// Stand-in for the Unity engine (not Unity's code): Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject => _go;
        public Transform transform => _go?._transform;
        internal override string GetName() => _go != null ? _go.name : base.GetName();
        internal override void SetName(string v) { if (_go != null) _go.name = v; else base.SetName(v); }

        public T GetComponent<T>() => _go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        // Toggling a MonoBehaviour on an active object calls OnEnable / OnDisable.
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) Engine.Refresh(mb);
            }
        }
        public bool isActiveAndEnabled => _enabled && _go != null && _go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state kept by the engine loop.
        [NonSerialized] internal bool awoken, onEnabled, started, startQueued;

        // --- Coroutines ---
        public Coroutine StartCoroutine(IEnumerator routine) => StartRoutine(routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            // Only a method with no parameters is looked up. Unity's StartCoroutine(string,
            // object) overload, which passes one argument to the coroutine method, has no
            // counterpart in this stub.
            var m = Engine.FindMethod(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            return StartRoutine((IEnumerator)Engine.Call(this, m), methodName);
        }
        bool CanStart()
        {
            if (destroyed) return false;
            if (!_go.activeInHierarchy || !_go.IsInScene)
            {
                Debug.LogWarning($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return false;
            }
            return true;
        }
        internal Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!CanStart()) return null;
            var c = new Coroutine { owner = this, routine = routine, methodName = methodName };
            Coroutines.Start(c);
            return c;
        }
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);
        public void StopCoroutine(IEnumerator routine) { if (routine != null) Coroutines.Stop(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(this, c => c == routine); }

        // --- Invoke (scaled time) ---
        public void Invoke(string methodName, float time)
        {
            // Each Invoke queues one delayed call only; Unity's InvokeRepeating, CancelInvoke and
            // IsInvoking are not offered by this stub.
            var m = Engine.FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.LogError($"Trying to Invoke method: {GetType().Name}.{methodName} couldn't be called."); return; }
            Engine.invokes.Add(new Engine.InvokeEntry
            {
                owner = this, method = m, frame = Time.frameCount,
                at = Time.timeAsDouble + Math.Max(0f, time)
            });
        }
    }
}
