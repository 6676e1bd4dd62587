using PathologicalGames;
using UnityEngine;

namespace DraraVan
{
    /// <summary>
    /// A ballistic shell: Shoot gives it its launch velocity, then it falls with GravityScaler times the gravity until
    /// it hits something, where it explodes (the effect named ImpactPrefab in pool "FX").
    /// </summary>
    public class GravityBulletProjectile : ManagedProjectile
    {
        public IWeaponReaction Weapon;
        public string ImpactPrefab;
        public string ExplosionSFX;
        public GameObject Owner;
        public float GravityScaler = 1f;

        private Vector3 velocity;

        public void Shoot(Vector3 velocity)
        {
            this.velocity = velocity;
        }

        protected override void Fly(float deltaTime)
        {
            velocity.y += GravityScaler * Physics.gravity.y * deltaTime;
            mTransform.rotation = Quaternion.LookRotation(velocity);
            RaycastHit hit;
            if (!Move(mTransform, velocity * deltaTime, Owner, out hit))
                return;

            PoolManager.Pools["FX"].Spawn(ImpactPrefab, hit.point, Quaternion.identity);
            Explode(hit, ExplosionSFX, Weapon);
            Land(0);
        }
    }
}
