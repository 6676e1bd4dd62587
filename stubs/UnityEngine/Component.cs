// Stand-in for the engine's (Unity's) Component, Behaviour and MonoBehaviour with its life cycle and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;
        internal bool awakened;
        internal bool enableCalled;
        internal bool started;

        public GameObject gameObject => gameObjectRef;
        public Transform transform => gameObjectRef.transformRef;

        public override string name
        {
            get => gameObjectRef.name;
            set => gameObjectRef.name = value;
        }

        public string tag
        {
            get => gameObjectRef.tag;
            set => gameObjectRef.tag = value;
        }

        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectRef.GetComponent(type);
        public T[] GetComponents<T>() => gameObjectRef.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObjectRef.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObjectRef.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>();

        /// <summary>Whether the engine treats this component as enabled (Behaviours, Colliders and Renderers can be switched off).</summary>
        internal virtual bool IsEnabledFlag => true;
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        /// <summary>Switching a Behaviour off runs OnDisable and stops its Update; its coroutines keep running.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineHost.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !isDestroyed && gameObjectRef.activeInHierarchy && enableCalled;
        internal override bool IsEnabledFlag => m_Enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine up to its first yield at once, then once a frame (or as its yield asks).</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy || isDestroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Scheduler.Begin(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        /// <summary>
        /// Unity's MonoBehaviour also offers StopAllCoroutines and string-named StartCoroutine and
        /// StopCoroutine overloads, which this stub lacks, so here a routine can be stopped only
        /// through its Coroutine handle or its IEnumerator.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) => Scheduler.StopRoutine(this, routine);


    }

    public class YieldInstruction { }

    /// <summary>Handle of a running coroutine.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal Coroutine waitingFor;
        internal WaitKind wait;
        internal int resumeFrame;
        internal float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Stop() => done = true;

        internal enum WaitKind { Frame, EndOfFrame, Coroutine }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
