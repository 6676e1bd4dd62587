using UnityEngine;

namespace DraraVan
{
    /// <summary>A ballistic shell falling with GravityScaler times the gravity. Its flight is issue 9's.</summary>
    public abstract class GravityBulletProjectile : MonoBehaviour
    {
        public IWeaponReaction Weapon;
        public string ImpactPrefab;
        public string ExplosionSFX;
        public GameObject Owner;
        public float GravityScaler = 1f;

        public abstract void Shoot(Vector3 velocity);
    }
}
