// Stand-in for the engine's (Unity's) UnityEvent: runtime listeners, and persistent ones that a scene file would hold.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => Listeners.Add(call);
        public void RemoveListener(UnityAction call) => Listeners.Remove(call);

        /// <summary>Removes the listeners added by script; persistent ones stay, as in the engine.</summary>
        public void RemoveAllListeners() => Listeners.Clear();

        List<UnityAction> Listeners => listeners ??= new List<UnityAction>();

        /// <summary>A listener as a scene file holds it: a public method of an object, kept (and remapped) when cloned.</summary>
        public void AddPersistentListener(UnityAction call)
        {
            if (!(call.Target is Object target))
                throw new ArgumentException("A persistent listener must be a method of an engine object.");
            persistentCalls.Add(new PersistentCall { target = target, methodName = call.Method.Name });
        }

        public int GetPersistentEventCount() => persistentCalls.Count;

        /// <summary>Calls the persistent listeners, then the runtime ones, in the order they were added.</summary>
        public void Invoke()
        {
            foreach (PersistentCall p in persistentCalls.ToArray())
            {
                if (p.target == null) continue;
                MethodInfo m = p.target.GetType().GetMethod(p.methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                m?.Invoke(p.target, null);
            }
            foreach (UnityAction a in Listeners.ToArray()) a();
        }
    }
}
