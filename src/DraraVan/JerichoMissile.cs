/*
 * Drives a splitting missile on top of ManagedProjectile. Awake records each sub-missile's local
 * pose once, and Initialize restores those poses and tilts the carrier for a new launch. Fly is
 * called each step with the elapsed time: until splitTime it moves the carrier straight, then it
 * steers and moves each sub-missile that is still active. Settings must be filled before the
 * flight starts, and the projectile lands once every sub-missile has hit or the lifetime has run
 * out.
 */
using PathologicalGames;
using UnityEngine;

namespace DraraVan
{
    /// <summary>
    /// A carrier launched LaunchAngle degrees up; after splitTime its sub-missiles (its children) go out, each homing
    /// on Settings.Target and exploding (the effect named Settings.ImpactFX in pool "FX") at what it hits.
    /// </summary>
    public class JerichoMissile : ManagedProjectile
    {
        public JerichoSettings Settings = new JerichoSettings();

        [SerializeField]
        private Transform[] subMissiles;
        [SerializeField]
        private float launchAngle = 40f;
        [SerializeField]
        private float splitTime = 1f;
        [SerializeField]
        private float turnSpeed = 90f;
        /// <summary>
        /// Local poses captured in Awake, so Initialize can put each sub-missile back after a
        /// flight has moved it.
        /// </summary>
        private Vector3[] subMissilePositions;
        private Quaternion[] subMissileRotations;
        /// <summary>
        /// Seconds since Initialize, compared with both splitTime and Settings.LifeTime.
        /// </summary>
        private float timer;
        /// <summary>
        /// Sub-missiles still flying; Initialize sets it to the full count and each hit lowers it,
        /// so at 0 the missile lands.
        /// </summary>
        private int flyingCount;

        public int SubMissileCount => subMissiles.Length;
        public float LaunchAngle => launchAngle;

        protected override void Awake()
        {
            base.Awake();
            subMissilePositions = new Vector3[subMissiles.Length];
            subMissileRotations = new Quaternion[subMissiles.Length];
            for (int i = 0; i < subMissiles.Length; i++)
            {
                subMissilePositions[i] = subMissiles[i].localPosition;
                subMissileRotations[i] = subMissiles[i].localRotation;
            }
        }

        /// <summary>The launch: turned LaunchAngle degrees up, the sub-missiles back in their places.</summary>
        public void Initialize()
        {
            timer = 0;
            flyingCount = subMissiles.Length;
            // Turning about the negative right axis pitches the nose up by launchAngle; the tilt
            // is applied on top of the current rotation, so it expects the transform to hold the
            // plain aim at the call.
            mTransform.rotation = Quaternion.AngleAxis(launchAngle, -mTransform.right) * mTransform.rotation;
            for (int i = 0; i < subMissiles.Length; i++)
            {
                subMissiles[i].localPosition = subMissilePositions[i];
                subMissiles[i].localRotation = subMissileRotations[i];
                // Re-enables the sub-missiles that hits switched off on the previous flight.
                subMissiles[i].gameObject.SetActive(true);
            }
        }

        protected override void Fly(float deltaTime)
        {
            timer += deltaTime;
            // Before the split only the carrier moves, along its forward at Settings.Velocity;
            // with Velocity 20 and splitTime 1 it covers about 20 units.
            if (timer < splitTime)
            {
                mTransform.position += mTransform.forward * Settings.Velocity * deltaTime;
                return;
            }

            for (int i = 0; i < subMissiles.Length; i++)
            {
                Transform subMissile = subMissiles[i];
                // An inactive sub-missile has already exploded; skipping it keeps flyingCount from
                // being lowered twice for it.
                if (!subMissile.gameObject.activeSelf)
                    continue;
                Steer(subMissile, Settings.Target, turnSpeed, deltaTime);
                RaycastHit hit;
                // Only a true result from Move leads to the explosion below; otherwise the
                // sub-missile keeps flying.
                if (!Move(subMissile, subMissile.forward * Settings.Velocity * deltaTime, Settings.Owner, out hit))
                    continue;

                // FromToRotation maps forward onto the hit normal, so the effect's forward points
                // out of the surface.
                PoolManager.Pools["FX"].Spawn(Settings.ImpactFX, hit.point, Quaternion.FromToRotation(Vector3.forward, hit.normal));
                Explode(hit, Settings.ExplosionSFX, Settings.Weapon);
                subMissile.gameObject.SetActive(false);
                flyingCount--;
            }

            // This check is reached only after the split, so a LifeTime shorter than splitTime
            // still flies until splitTime.
            if (flyingCount == 0 || timer >= Settings.LifeTime)
                Land(Settings.DelayBulletDespawnTime);
        }

        /// <summary>
        /// Per-launch values read by Fly; one Velocity serves both the carrier and the
        /// sub-missiles.
        /// </summary>
        [System.Serializable]
        public class JerichoSettings
        {
            public float Velocity;
            public float LifeTime;
            public Firearm Weapon;
            public string ImpactFX;
            public Transform Target;
            public GameObject Owner;
            public string ExplosionSFX;
            public float DelayBulletDespawnTime;
        }
    }
}
