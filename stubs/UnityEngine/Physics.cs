// Stand-in for the engine's (Unity's) physics: box colliders, raycasts and sphere casts against them, layers,
// and rigid bodies that move by their velocity, fall, and slide to a stop on the ground.
using System;
using System.Collections.Generic;
using UnityEngine.AI;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            string[] game = { "Environment", "Ground", "Shield", "Enemy", "AntiStuck" };
            for (int i = 0; i < game.Length; i++) names[8 + i] = game[i];
        }

        public int value;

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        /// <summary>The rigid body's transform when the collider has one above it, else the collider's.</summary>
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody body = collider.attachedRigidbody;
                return body != null ? body.transform : collider.transform;
            }
        }
    }

    public struct Ray
    {
        readonly Vector3 originValue;
        readonly Vector3 directionValue;

        public Ray(Vector3 origin, Vector3 direction)
        {
            originValue = origin;
            directionValue = direction.normalized;
        }

        public Vector3 origin => originValue;
        public Vector3 direction => directionValue;
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        internal override bool IsEnabledFlag => m_Enabled;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>Whether the ray enters the collider within maxDistance (a ray starting inside does not); hit tells where.</summary>
        internal abstract bool Intersect(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit);

        public abstract Vector3 ClosestPoint(Vector3 position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Intersect(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 o = transform.InverseTransformPoint(origin) - center;
            Vector3 d = transform.InverseTransformVector(direction);
            Vector3 half = size * 0.5f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axisIn = 0;
            float signIn = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = Get(o, axis), da = Get(d, axis), h = Get(half, axis);
                if (Math.Abs(da) < 1e-9f)
                {
                    if (oa < -h || oa > h) return false;
                    continue;
                }
                float t1 = (-h - oa) / da, t2 = (h - oa) / da;
                float sign = -1;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                    sign = 1;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axisIn = axis;
                    signIn = sign;
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            if (tMin < 0 || tMin > maxDistance) return false;
            Vector3 localNormal = Vector3.zero;
            if (axisIn == 0) localNormal.x = signIn;
            else if (axisIn == 1) localNormal.y = signIn;
            else localNormal.z = signIn;
            hit = new RaycastHit
            {
                collider = this,
                distance = tMin,
                point = origin + direction * tMin,
                normal = (transform.rotation * localNormal).normalized
            };
            return true;
        }

        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position) - center;
            Vector3 half = size * 0.5f;
            local = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            return transform.TransformPoint(local + center);
        }
    }

    /// <summary>A 2D shape used by UI hit tests (Physics2D); it takes no part in 3D queries.</summary>
    public abstract class Collider2D : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        internal override bool IsEnabledFlag => m_Enabled;

        /// <summary>Whether a world point lies in the shape (on the object's plane).</summary>
        public abstract bool OverlapPoint(Vector2 point);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;

        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The first enabled 2D collider on an active object that holds the origin. The UI casts with a zero
        /// direction (what lies under the pointer), which is the only cast this stand-in makes: the direction is not used.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (GameObject go in EngineHost.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider2D col && col.enabled && !col.isDestroyed && col.OverlapPoint(origin))
                        return new RaycastHit2D { collider = col, point = origin };
            }
            return default;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Math.Abs(local.x - offset.x) <= size.x / 2 && Math.Abs(local.y - offset.y) <= size.y / 2;
        }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;

        /// <summary>
        /// The velocity changes at once here, even on a kinematic body. Unity queues added forces
        /// for the next physics step and ignores them on kinematic bodies. The mode also has no
        /// default here, where Unity's defaults to ForceMode.Force.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force * (1f / mass); break;
                default: velocity += force; break;
            }
        }

    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (GameObject go in EngineHost.AllSceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.components)
                    if (c is Collider col && col.enabled && !col.isDestroyed) yield return col;
            }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -5) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        /// <summary>The nearest collider on the layers of the mask that the ray enters within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0) return false;
            bool found = false;
            foreach (Collider c in Colliders(layerMask))
            {
                if (c.Intersect(origin, dir, maxDistance, out RaycastHit hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>
        /// Sweeps a sphere along direction and fills results with the colliders it touches, those overlapping at the
        /// start included (distance 0); returns how many were stored.
        /// </summary>
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            // The sweep is sampled every quarter of the radius, at least 0.01 apart. For radius 1
            // the samples are at 0, 0.25, 0.5 and so on. A reported distance is therefore the
            // first touching sample, rounded up to a step, and point is the nearest collider point
            // to that sample, whereas Unity's sweep reports the exact first contact.
            Vector3 dir = direction.normalized;
            float step = Math.Max(radius * 0.25f, 0.01f);
            int count = 0;
            foreach (Collider c in Colliders(layerMask))
            {
                if (count >= results.Length) break;
                for (float t = 0; t <= maxDistance + 1e-6f; t += step)
                {
                    Vector3 center = origin + dir * t;
                    Vector3 closest = c.ClosestPoint(center);
                    if ((closest - center).sqrMagnitude > radius * radius) continue;
                    results[count++] = t == 0
                        ? new RaycastHit { collider = c, distance = 0, point = Vector3.zero, normal = -dir }
                        : new RaycastHit { collider = c, distance = t, point = closest, normal = (center - closest).normalized };
                    break;
                }
            }
            return count;
        }

        /// <summary>Moves bodies by their velocity (with gravity) and navigation agents towards their destination.</summary>
        internal static void Simulate(float dt)
        {
            if (dt <= 0) return;
            foreach (GameObject go in EngineHost.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is NavMeshAgent agent) agent.Move(dt);
                    else if (c is Rigidbody body && !body.isKinematic && go.GetComponent<NavMeshAgent>() is not { enabled: true })
                        Move(body, dt);
                }
            }
        }

        /// <summary>A falling body stops on the first collider below it that is not its own.</summary>
        static void Move(Rigidbody body, float dt)
        {
            if (body.useGravity) body.velocity += gravity * dt;
            // Only downward motion is tested against colliders. Sideways and upward moves pass
            // through them, where Unity's collision would stop the body.
            Vector3 move = body.velocity * dt;
            Vector3 from = body.transform.position;
            bool grounded = false;
            if (move.y < 0)
            {
                Vector3 start = from + Vector3.up * 0.01f;
                foreach (Collider col in Colliders(~0))
                {
                    if (col.transform.IsChildOf(body.transform)) continue;
                    if (col.Intersect(start, Vector3.down, 0.01f - move.y, out RaycastHit hit))
                    {
                        move.y = hit.point.y - from.y;
                        body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                        grounded = true;
                    }
                }
            }
            body.transform.position = from + move;
            if (grounded)
            {
                // The ground's friction (the default material's 0.6) slows a body sliding on it to a stop.
                Vector3 slide = new Vector3(body.velocity.x, 0, body.velocity.z);
                body.velocity = slide.normalized * Math.Max(0, slide.magnitude + 0.6f * gravity.y * dt);
            }
        }
    }
}
