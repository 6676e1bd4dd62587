using DarkTonic.MasterAudio;
using Forge3D;
using PathologicalGames;
using UnityEngine;

namespace DraraVan
{
    /// <summary>
    /// A pooled projectile that ProjectileUpdateManager moves while it is out of the pool (Fly). It hits the first
    /// collider in its way that is not its owner's; once it has landed it goes back to pool "FX" after the delay.
    /// </summary>
    public abstract class ManagedProjectile : MonoBehaviour, IManagedUpdate
    {
        protected Transform mTransform;
        private int hitLayerMask;
        private int shieldLayer;
        private int attachmentLayer;
        private float despawnDelay;
        private bool isLanded;

        public int UpdateEntityID => GetInstanceID();

        protected virtual void Awake()
        {
            mTransform = transform;
            hitLayerMask = LayerMask.GetMask("Default", "Shield", "Environment", "Ground");
            shieldLayer = LayerMask.NameToLayer("Shield");
            attachmentLayer = LayerMask.NameToLayer("Default");
        }

        private void OnEnable()
        {
            isLanded = false;
            ProjectileUpdateManager.Instance.Schedule(this);
        }

        private void OnDisable()
        {
            if (ProjectileUpdateManager.Instance != null)
                ProjectileUpdateManager.Instance.DeSchedule(this);
        }

        public void ManagedUpdate(float deltaTime)
        {
            if (!isLanded)
            {
                Fly(deltaTime);
                return;
            }
            despawnDelay -= deltaTime;
            if (despawnDelay <= 0)
                PoolManager.Pools["FX"].Despawn(mTransform);
        }

        protected abstract void Fly(float deltaTime);

        /// <summary>The flight is over: back to the pool after the delay.</summary>
        protected void Land(float delay)
        {
            isLanded = true;
            despawnDelay = delay;
            ManagedUpdate(0);
        }

        /// <summary>Turns the projectile toward a target still in play, by at most turnSpeed degrees a second.</summary>
        protected static void Steer(Transform projectile, Transform target, float turnSpeed, float deltaTime)
        {
            if (target == null || !target.gameObject.activeInHierarchy)
                return;
            Quaternion toTarget = Quaternion.LookRotation(target.position - projectile.position);
            projectile.rotation = Quaternion.RotateTowards(projectile.rotation, toTarget, turnSpeed * deltaTime);
        }

        /// <summary>Moves the projectile by step, or to the hit point when a collider not of owner is in the way.</summary>
        protected bool Move(Transform projectile, Vector3 step, GameObject owner, out RaycastHit hit)
        {
            if (Physics.Raycast(projectile.position, step, out hit, step.magnitude, hitLayerMask) && !hit.transform.IsChildOf(owner.transform))
            {
                projectile.position = hit.point;
                return true;
            }
            projectile.position += step;
            return false;
        }

        /// <summary>
        /// The explosion at the hit (its effect is spawned by the caller): the sound; a shield shows the hit, a mech's
        /// part or shield takes it, anything else only the splash.
        /// </summary>
        protected void Explode(RaycastHit hit, string explosionSFX, IWeaponReaction weapon)
        {
            MasterAudio.PlaySound3DAtVector3AndForget(explosionSFX, hit.point);
            GameObject target = hit.collider.gameObject;
            if (target.layer == shieldLayer)
                target.GetComponent<Forcefield_Mobile>().OnHit(hit.point, 1f);
            if (target.layer == shieldLayer || target.layer == attachmentLayer)
                weapon.OnHitTarget(hit.point, target);
            else
                weapon.ApplySplashDamage(hit.point);
        }
    }
}
