// Stand-in for the engine's (Unity's) Object: identity, "fake null" after destruction, Instantiate and Destroy.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId;
        readonly int instanceId = Interlocked.Increment(ref nextInstanceId);
        internal bool isDestroyed;
        string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }


        public int GetInstanceID() => instanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.isDestroyed;

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// Clones a GameObject hierarchy (or the hierarchy of a component) with its serialized fields; references
        /// into the original hierarchy are pointed at the clone. Awake and OnEnable of an active clone run before
        /// this returns.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, true);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = (T)Clone(original, null, false, position, rotation);
            return clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, false, position, rotation);

        public static Object Instantiate(Object original) => Clone(original, null, false);

        static Object Clone(Object original, Transform parent, bool keepLocal, Vector3? position = null, Quaternion? rotation = null)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject clone = Serialization.CloneHierarchy(source, map);
            Serialization.CopyComponents(map);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                EngineHost.Reparent(t, parent);
                if (!keepLocal)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            else
            {
                EngineHost.AddRoot(clone);
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            EngineHost.Activate(clone);
            return map[original];
        }

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            EngineHost.QueueDestroy(obj);
        }

        public static void Destroy(Object obj, float delay)
        {
            if (delay <= 0) Destroy(obj);
            else EngineHost.QueueDestroy(obj, Time.time + delay);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            EngineHost.DestroyNow(obj);
        }

        /// <summary>Keeps a root GameObject (or the root of a component's object) alive across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            EngineHost.MoveToDontDestroy(go.transform.root.gameObject);
        }

    }

    /// <summary>A data asset outside every scene (created with new by the host).</summary>
    public class ScriptableObject : Object
    {
    }
}
