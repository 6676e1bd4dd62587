using System;

namespace Mech.Data
{
    /// <summary>A gun prefab's splash settings: the share of the damage dealt around the hit, the radius, and at most how many are hit.</summary>
    [Serializable]
    public class GunSpec
    {
        public float SplashDamageRatio;
        public float SplashDamageRange;
        public int SplashDamageMaxHitCount;
    }
}
