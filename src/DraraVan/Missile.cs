using Mech.Data;
using UnityEngine;

namespace DraraVan
{
    /// <summary>A homing missile; MissileLauncher writes Settings, then calls Initialize. Its flight is issue 9's.</summary>
    public abstract class Missile : MonoBehaviour
    {
        public MissileSettings Settings = new MissileSettings();

        public abstract void Initialize(MinMaxInt velocityFactor, MinMaxInt initAngle);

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
