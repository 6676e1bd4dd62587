// Stand-in for the engine's (Unity's) GameObject: components, activation, tags and layers.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeSelfFlag = true;
        internal Scene sceneRef;
        internal bool isAsset;

        /// <summary>
        /// Any string is accepted in this stub, while Unity throws when the tag is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept in this stub, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        /// <summary>A GameObject whose component list names RectTransform gets a RectTransform as its transform.</summary>
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            EngineHost.AddRoot(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool raw)
        {
            this.name = name;
            transformRef = rect ? new RectTransform() : new Transform();
            Attach(transformRef);
        }

        public GameObject gameObject => this;
        public Transform transform => transformRef;
        public Scene scene => transformRef.root.gameObject.sceneRef;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed) return false;
                for (Transform t = transformRef; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        internal bool InScene
        {
            get
            {
                GameObject root = transformRef.root.gameObject;
                return !root.isAsset && root.sceneRef.IsValid();
            }
        }

        /// <summary>Runs OnEnable/OnDisable on every object whose activeInHierarchy changes, Awake first on first activation.</summary>
        public void SetActive(bool value)
        {
            // A destroyed object is ignored here, while Unity throws MissingReferenceException.
            if (activeSelfFlag == value || isDestroyed) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            EngineHost.ActivationChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.gameObjectRef = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null) throw new ArgumentNullException(nameof(componentType));
            if (componentType.IsAbstract) throw new ArgumentException("Cannot add an abstract component: " + componentType);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Serialization.InitSerializedFields(c);
            EngineHost.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.isDestroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.isDestroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in transformRef.Walk())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (GameObject go in transformRef.Walk())
                if (includeInactive || go.activeInHierarchy) list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformRef; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>The first active object in a loaded scene with this tag, or null.</summary>
        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            foreach (GameObject go in EngineHost.AllSceneObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }
}
