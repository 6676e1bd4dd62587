// Stand-in for the engine's (Unity's) player loop: scenes, the life-cycle messages, frames, destruction, and the
// host's side (scene builders, named assets, stepping frames, input) that the engine's player does for a game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        sealed class SceneData
        {
            public Scene Scene;
            public readonly List<GameObject> Roots = new List<GameObject>();
        }

        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static SceneData active;
        static SceneData dontDestroy;
        static int nextSceneHandle;
        static int building;
        static string pendingScene;

        /// <summary>Errors and exceptions logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Whether Debug messages are echoed to standard output.</summary>
        public static bool EchoLog = true;

        internal static bool InEndOfFrame { get; private set; }

        static EngineHost() => Reset();

        /// <summary>
        /// Destroys every object (the kept ones too) and starts again, as a new run would: an empty scene at time
        /// zero, no input, no subscribers to the engine's events.
        /// </summary>
        public static void Reset()
        {
            if (active != null)
            {
                foreach (SceneData s in new[] { active, dontDestroy })
                    foreach (GameObject root in s.Roots.ToArray()) DestroyNow(root);
            }
            destroyQueue.Clear();
            Scheduler.Clear();
            Errors.Clear();
            pendingScene = null;
            building = 0;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Application.Reset();
            active = NewScene("Untitled");
            dontDestroy = NewScene("DontDestroyOnLoad");
        }

        static SceneData NewScene(string name) =>
            new SceneData { Scene = new Scene(++nextSceneHandle, name) };

        public static Scene ActiveScene => active.Scene;

        // ---- host registration ----

        /// <summary>Registers the code that builds a scene, as the editor's scene file would.</summary>
        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>Registers a named asset (a prefab, atlas, text asset...) that Resources and loaders find.</summary>
        public static void RegisterAsset(string name, Object asset) => assets[name] = asset;

        public static T GetAsset<T>(string name) where T : Object =>
            assets.TryGetValue(name, out Object o) ? o as T : null;

        /// <summary>Builds a prefab: an object outside every scene whose scripts never run; clones of it do.</summary>
        public static GameObject CreatePrefab(string name, Action<GameObject> build, params Type[] components)
        {
            GameObject root = null;
            Build(() =>
            {
                root = new GameObject(name, components);
                active.Roots.Remove(root);
                root.isAsset = true;
                build?.Invoke(root);
                RegisterAsset(name, root);
            });
            return root;
        }

        /// <summary>Runs code that builds objects without running their scripts until it is done, as a scene load does.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { EndBuild(); }
        }

        static void EndBuild()
        {
            if (--building > 0) return;
            foreach (GameObject root in active.Roots.ToArray()) ActivateTree(root);
            foreach (GameObject root in dontDestroy.Roots.ToArray()) ActivateTree(root);
        }

        // ---- scenes ----

        /// <summary>The registered builder of the scene; an unregistered scene cannot be loaded.</summary>
        static Action SceneBuilder(string name) =>
            sceneBuilders.TryGetValue(name, out Action build) ? build
            : throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");

        internal static void RequestScene(string name)
        {
            SceneBuilder(name);
            pendingScene = name;
        }

        /// <summary>Loads a scene at once: the open scene's objects go, the builder runs, Awake/OnEnable run, then sceneLoaded.</summary>
        public static void LoadScene(string name)
        {
            Action build = SceneBuilder(name);
            pendingScene = null;
            foreach (GameObject root in active.Roots.ToArray()) DestroyNow(root);
            active = NewScene(name);
            Build(build);
            SceneManager.RaiseSceneLoaded(active.Scene);
        }

        internal static void AddRoot(GameObject go)
        {
            active.Roots.Add(go);
            go.sceneRef = active.Scene;
        }

        static SceneData SceneOf(GameObject root) =>
            root.sceneRef.handle == dontDestroy.Scene.handle ? dontDestroy : root.sceneRef.handle == active.Scene.handle ? active : null;

        internal static void Reparent(Transform t, Transform newParent)
        {
            GameObject go = t.gameObject;
            Scene previous = t.root.gameObject.sceneRef;
            if (t.parentRef != null) t.parentRef.children.Remove(t);
            else SceneOf(go)?.Roots.Remove(go);
            t.parentRef = null;
            if (newParent != null)
            {
                newParent.AttachChild(t, -1);
                go.sceneRef = default;
                return;
            }
            SceneData target = previous.handle == dontDestroy.Scene.handle ? dontDestroy : active;
            target.Roots.Add(go);
            go.sceneRef = target.Scene;
        }

        internal static int RootIndex(GameObject go) => SceneOf(go)?.Roots.IndexOf(go) ?? 0;

        internal static void SetRootIndex(GameObject go, int index)
        {
            List<GameObject> roots = SceneOf(go)?.Roots;
            if (roots == null) return;
            roots.Remove(go);
            roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
        }

        internal static void MoveToDontDestroy(GameObject root)
        {
            if (root.isAsset || root.sceneRef.handle == dontDestroy.Scene.handle) return;
            active.Roots.Remove(root);
            dontDestroy.Roots.Add(root);
            root.sceneRef = dontDestroy.Scene;
        }

        /// <summary>Every object in the open scene and the kept objects, depth first.</summary>
        public static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (SceneData s in new[] { active, dontDestroy })
                foreach (GameObject root in s.Roots.ToArray())
                    foreach (GameObject go in root.transform.Walk())
                        yield return go;
        }

        /// <summary>The root objects of the open scene and the kept ones, in order.</summary>
        public static GameObject[] Roots()
        {
            var list = new List<GameObject>(active.Roots);
            list.AddRange(dontDestroy.Roots);
            return list.ToArray();
        }

        // ---- life cycle ----

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == (name == "OnApplicationPause" ? 1 : 0))
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            messages[(type, name)] = found;
            return found;
        }

        /// <summary>Sends a message the way the engine does: an exception is logged and play goes on.</summary>
        public static object Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour)) return null;
            MethodInfo m = Message(c.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (building == 0 && c.gameObject.InScene && c.gameObject.activeInHierarchy) ActivateComponent(c);
        }

        internal static void Activate(GameObject go)
        {
            if (building == 0 && go.InScene) ActivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.InScene) return;
            foreach (GameObject g in go.transform.Walk())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray()) ActivateComponent(c);
            }
        }

        static void ActivateComponent(Component c)
        {
            if (c.isDestroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awakened)
            {
                c.awakened = true;
                Send(c, "Awake");
            }
            if (c.IsEnabledFlag && !c.enableCalled && !c.isDestroyed && c.gameObject.activeInHierarchy)
            {
                c.enableCalled = true;
                Send(c, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Send(c, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (building > 0 || !go.InScene || go.activeInHierarchy == wasActive) return;
            if (!wasActive)
            {
                ActivateTree(go);
                return;
            }
            foreach (GameObject g in go.transform.Walk())
                foreach (Component c in g.components.ToArray())
                    Deactivate(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building > 0 || !b.gameObject.InScene || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) ActivateComponent(b);
            else if (b.enableCalled)
            {
                b.enableCalled = false;
                Send(b, "OnDisable");
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float time = 0) => destroyQueue.Add((obj, time));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                Transform[] all = go.GetComponentsInChildren<Transform>(true);
                foreach (Transform t in all)
                    foreach (Component c in t.gameObject.components.ToArray()) Deactivate(c);
                foreach (Transform t in all)
                    foreach (Component c in t.gameObject.components.ToArray())
                        if (c.awakened && !c.isDestroyed) Send(c, "OnDestroy");
                Transform tr = go.transform;
                if (tr.parentRef != null) tr.parentRef.children.Remove(tr);
                else SceneOf(go)?.Roots.Remove(go);
                foreach (Transform t in all)
                {
                    t.gameObject.isDestroyed = true;
                    foreach (Component c in t.gameObject.components) c.isDestroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                Deactivate(c);
                if (c.awakened) Send(c, "OnDestroy");
                c.isDestroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.isDestroyed = true;
            }
        }

        static void FlushDestroy()
        {
            var due = destroyQueue.FindAll(d => d.time <= Time.time);
            destroyQueue.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
        }

        // ---- frames ----

        /// <summary>Plays one frame of deltaTime seconds: Start, Update, coroutines, LateUpdate, end of frame, destruction.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            if (pendingScene != null) LoadScene(pendingScene);
            Physics.Simulate(Time.deltaTime);
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
            }
            RunMessage("Update");
            Scheduler.RunFrame();
            RunMessage("LateUpdate");
            CullingGroup.UpdateAll();
            InEndOfFrame = true;
            Scheduler.RunEndOfFrame();
            InEndOfFrame = false;
            FlushDestroy();
            Input.EndFrame();
        }

        /// <summary>Plays frames of deltaTime until seconds have passed (real seconds: a paused game goes on playing frames).</summary>
        public static void Run(float seconds, float deltaTime = 0.1f)
        {
            float end = Time.unscaledTime + seconds - deltaTime * 0.01f;
            do Step(deltaTime);
            while (Time.unscaledTime < end);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in AllSceneObjects())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        static void RunMessage(string name)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started || !mb.isActiveAndEnabled) continue;
                Send(mb, name);
            }
        }

        /// <summary>Tells every script the application was paused or resumed.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.awakened && !mb.isDestroyed) Send(mb, "OnApplicationPause", paused);
        }

        // ---- input ----

        /// <summary>The key reads as pressed down during the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>The left mouse button reads as pressed at this screen point during the next frame.</summary>
        public static void ClickMouse(Vector3 screenPosition) => Input.Click(screenPosition);

        /// <summary>Sends a pointer event to the first object from target upwards that handles it; true when one did.</summary>
        public static bool SendPointer<THandler>(GameObject target, EventSystems.PointerEventData data, Action<THandler, EventSystems.PointerEventData> call)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (c is THandler h && c is Behaviour b && b.isActiveAndEnabled)
                    {
                        call(h, data);
                        handled = true;
                    }
                }
                if (handled) return true;
            }
            return false;
        }
    }
}
