// Stand-in for the engine's (Unity's) rendering side without a renderer: cameras with a real projection,
// placeholder art (a sprite is a name), materials, renderers, particles, animators, culling groups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>The camera that last rendered into this texture, with its world position then (no pixels are drawn).</summary>
        public Camera renderedBy { get; internal set; }
        public Vector3 renderedFrom { get; internal set; }
    }

    /// <summary>Placeholder art: a sprite is its name and a size.</summary>
    public class Sprite : Object
    {
        public Sprite(string name, float width = 100, float height = 100)
        {
            this.name = name;
            rect = new Rect(0, 0, width, height);
        }

        public Rect rect { get; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class AudioClip : Object { }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
        public Material(Material source) : this(source.name) { color = source.color; }
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] bool m_Enabled = true;
        [NonSerialized] bool instanced;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        internal override bool IsEnabledFlag => m_Enabled;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set => m_Materials = new[] { value };
        }


        /// <summary>This renderer's own copy of its first material, made on first use.</summary>
        public Material material
        {
            get
            {
                Instance();
                return m_Materials.Length > 0 ? m_Materials[0] : null;
            }
            set => m_Materials = new[] { value };
        }

        /// <summary>A copy of the array of the materials as they are, shared with other renderers; assign it back to change them.</summary>
        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set
            {
                m_Materials = (Material[])value.Clone();
                instanced = false;
            }
        }

        /// <summary>A copy of the array of this renderer's own material copies; assign it back to change them.</summary>
        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = (Material[])value.Clone();
                instanced = true;
            }
        }

        void Instance()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null)
                    m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera tagged MainCamera, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.AllSceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        float Aspect => targetTexture != null && targetTexture.height > 0
            ? (float)targetTexture.width / targetTexture.height
            : (float)Screen.width / Screen.height;

        float TanHalf => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>Records the render in the target texture; no pixels are drawn.</summary>
        public void Render()
        {
            if (targetTexture == null) return;
            targetTexture.renderedBy = this;
            targetTexture.renderedFrom = transform.position;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (position.x / Screen.width * 2f - 1f) * TanHalf * Aspect;
            float y = (position.y / Screen.height * 2f - 1f) * TanHalf;
            // The ray starts at the camera's own position, while Unity's ScreenPointToRay starts
            // it on the near clip plane.
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }

        /// <summary>Screen pixels of a world point; z is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformDirection(position - transform.position);
            if (Math.Abs(local.z) < 1e-6f) return new Vector3(0, 0, local.z);
            float x = local.x / (local.z * TanHalf * Aspect), y = local.y / (local.z * TanHalf);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
        }

        /// <summary>Whether a sphere touches the view frustum.</summary>
        internal bool SeesSphere(Vector3 center, float radius)
        {
            Vector3 p = transform.InverseTransformDirection(center - transform.position);
            if (p.z < nearClipPlane - radius || p.z > farClipPlane + radius) return false;
            float tanY = TanHalf, tanX = tanY * Aspect;
            float cosY = 1f / (float)Math.Sqrt(1 + tanY * tanY), cosX = 1f / (float)Math.Sqrt(1 + tanX * tanX);
            return Math.Abs(p.x) - p.z * tanX <= radius / cosX && Math.Abs(p.y) - p.z * tanY <= radius / cosY;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last asked for by Play.</summary>
        public string CurrentState { get; private set; }
        /// <summary>
        /// Only the name is kept and no animation plays; Unity's Animator would start that state.
        /// </summary>
        public void Play(string stateName) => CurrentState = stateName;
    }

    public class CanvasGroup : Component
    {
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] MinMaxCurve m_StartSize = new MinMaxCurve(1f);
        public bool isPlaying { get; private set; } = true;
        public bool isPaused { get; private set; }

        public MainModule main => new MainModule(this);

        IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.isPlaying = true;
                p.isPaused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.isPlaying = false;
                p.isPaused = true;
            }
        }

        /// <summary>A handle to the system's settings: writes go to the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve startSize
            {
                get => system.m_StartSize;
                set => system.m_StartSize = value;
            }

            /// <summary>For a constant size this is the constant itself.</summary>
            public float startSizeMultiplier
            {
                get => system.m_StartSize.constant;
                set => system.m_StartSize.constant = value;
            }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
        }
    }

    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;
        public BoundingSphere(Vector3 pos, float rad) { position = pos; radius = rad; }
    }

    public struct CullingGroupEvent
    {
        internal bool visible;
        public bool isVisible => visible;
    }

    /// <summary>Tells when bounding spheres come into or leave the view of its camera (checked every frame).</summary>
    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);

        static readonly List<CullingGroup> groups = new List<CullingGroup>();
        BoundingSphere[] spheres = new BoundingSphere[0];
        bool[] lastVisible = new bool[0];
        int count;

        public StateChanged onStateChanged;
        public Camera targetCamera { get; set; }
        public bool enabled { get; set; } = true;

        public CullingGroup() => groups.Add(this);

        public void SetBoundingSpheres(BoundingSphere[] array)
        {
            spheres = array;
            lastVisible = new bool[array.Length];
            for (int i = 0; i < array.Length; i++) lastVisible[i] = IsVisible(i);
        }

        public void SetBoundingSphereCount(int count) => this.count = count;

        public bool IsVisible(int index) =>
            targetCamera != null && index < spheres.Length && targetCamera.SeesSphere(spheres[index].position, spheres[index].radius);

        public void Dispose()
        {
            groups.Remove(this);
            onStateChanged = null;
        }

        internal static void UpdateAll()
        {
            foreach (CullingGroup g in groups.ToArray())
            {
                if (!g.enabled) continue;
                for (int i = 0; i < Math.Min(g.count, g.spheres.Length); i++)
                {
                    bool now = g.IsVisible(i);
                    if (now == g.lastVisible[i]) continue;
                    g.lastVisible[i] = now;
                    // The event here carries no sphere index or earlier state, unlike Unity's
                    // CullingGroupEvent, so a listener cannot tell which sphere changed.
                    g.onStateChanged?.Invoke(new CullingGroupEvent { visible = now });
                }
            }
        }
    }
}
