using UnityEngine;

namespace DraraVan
{
    /// <summary>What a projectile calls back on the gun that fired it.</summary>
    public interface IWeaponReaction
    {
        void OnHitTarget(Vector3 hitPos, GameObject target);
        void ApplySplashDamage(Vector3 hitPos);
    }
}
