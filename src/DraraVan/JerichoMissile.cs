using UnityEngine;

namespace DraraVan
{
    /// <summary>A missile that splits into SubMissileCount sub-missiles launched LaunchAngle degrees up. Issue 9's.</summary>
    public abstract class JerichoMissile : MonoBehaviour
    {
        public JerichoSettings Settings = new JerichoSettings();

        public abstract int SubMissileCount { get; }
        public abstract float LaunchAngle { get; }

        public abstract void Initialize();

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
