using Mech.Data;
using PathologicalGames;
using UnityEngine;

namespace DraraVan
{
    /// <summary>
    /// A homing missile; MissileLauncher writes Settings, then calls Initialize. It turns toward Settings.Target at
    /// turnSpeed degrees a second and explodes at what it hits; after LifeTime it ends in the whiff effect.
    /// </summary>
    public class Missile : ManagedProjectile
    {
        public MissileSettings Settings = new MissileSettings();

        [SerializeField]
        private float turnSpeed = 120f;
        private float speed;
        private float acceleration;
        private float timer;

        /// <summary>
        /// The launch: InitialVelocityFactor times the speed, easing back to it by velocityFactor times the speed a
        /// second (a negative factor); the heading turned by a random angle in initAngle, in degrees, on both axes.
        /// </summary>
        public void Initialize(MinMaxInt velocityFactor, MinMaxInt initAngle)
        {
            timer = 0;
            speed = Settings.Velocity * Settings.InitialVelocityFactor;
            acceleration = Random.Range(velocityFactor.Min, velocityFactor.Max + 1) * Settings.Velocity;
            mTransform.rotation *= Quaternion.Euler(Random.Range(initAngle.Min, initAngle.Max + 1), Random.Range(initAngle.Min, initAngle.Max + 1), 0);
        }

        protected override void Fly(float deltaTime)
        {
            timer += deltaTime;
            if (timer >= Settings.LifeTime)
            {
                if (Settings.WhiffFX != null)
                    PoolManager.Pools["FX"].Spawn(Settings.WhiffFX, mTransform.position, Quaternion.identity);
                Land(Settings.DelayBulletDespawnTime);
                return;
            }

            speed = Mathf.Max(Settings.Velocity, speed + acceleration * deltaTime);
            Steer(mTransform, Settings.Target, turnSpeed, deltaTime);

            RaycastHit hit;
            if (!Move(mTransform, mTransform.forward * speed * deltaTime, Settings.Owner, out hit))
                return;

            PoolManager.Pools["FX"].Spawn(Settings.ImpactFX, hit.point, Quaternion.FromToRotation(Vector3.forward, hit.normal));
            Explode(hit, Settings.ExplosionSFX, Settings.Weapon);
            Land(Settings.DelayBulletDespawnTime);
        }

        [System.Serializable]
        public class MissileSettings
        {
            public float Velocity;
            public float LifeTime;
            public Firearm Weapon;
            public Transform ImpactFX;
            public Transform Target;
            public GameObject Owner;
            public Transform WhiffFX;
            public string ExplosionSFX;
            public float DelayBulletDespawnTime;
            public float InitialVelocityFactor;
        }
    }
}
