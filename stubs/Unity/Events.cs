// Stand-in for the Unity engine (not Unity's code): UnityEvent and UnityAction.
// Listeners are runtime delegates; Invoke runs over a snapshot so a listener may change the list.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { if (call != null) calls.Add(call); }
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var a in calls.ToArray()) a(); }
    }
}
