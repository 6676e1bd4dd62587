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
        /// <summary>The int the call passes, when the listener takes one.</summary>
        public bool hasIntArgument;
        public int intArgument;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => Listeners.Add(call);

        /// <summary>Removes the listeners added by script; persistent ones stay, as in the engine.</summary>
        public void RemoveAllListeners() => Listeners.Clear();

        List<UnityAction> Listeners => listeners ??= new List<UnityAction>();

        /// <summary>A listener as a scene file holds it: a public method of an object, kept (and remapped) when cloned.</summary>
        public void AddPersistentListener(UnityAction call) => AddPersistent(call, new PersistentCall());

        /// <summary>A persistent listener that gets an int fixed in the scene file (the editor's int mode).</summary>
        public void AddPersistentListener(UnityAction<int> call, int argument) =>
            AddPersistent(call, new PersistentCall { hasIntArgument = true, intArgument = argument });

        void AddPersistent(Delegate call, PersistentCall persistent)
        {
            if (!(call.Target is Object target))
                throw new ArgumentException("A persistent listener must be a method of an engine object.");
            persistent.target = target;
            persistent.methodName = call.Method.Name;
            persistentCalls.Add(persistent);
        }


        /// <summary>Calls the persistent listeners, then the runtime ones, in the order they were added.</summary>
        public void Invoke()
        {
            foreach (PersistentCall p in persistentCalls.ToArray())
            {
                if (p.target == null) continue;
                MethodInfo m = p.target.GetType().GetMethod(p.methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, p.hasIntArgument ? new[] { typeof(int) } : Type.EmptyTypes, null);
                m?.Invoke(p.target, p.hasIntArgument ? new object[] { p.intArgument } : null);
            }
            foreach (UnityAction a in Listeners.ToArray()) a();
        }
    }

    /// <summary>An event with one argument, with listeners added by script.</summary>
    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        List<UnityAction<T0>> Listeners => listeners ??= new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => Listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in Listeners.ToArray()) a(arg0);
        }
    }
}
