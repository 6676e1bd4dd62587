/*
 * Fires one pooled bullet per Fire call along a randomly dispersed muzzle rotation. The muzzle
 * flash, bullet, sound and projectile settings are set here. Subclasses can change the spread by
 * overriding GetDispersion.
 */
using System;
using DarkTonic.MasterAudio;
using Mech.Data;
using PathologicalGames;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DraraVan
{
    public class Rifle : AutomaticFirearm
    {
        public LineRenderer Laser;

        /// <summary>
        /// Rotates the muzzle by a random vector on the unit sphere scaled by the spec's
        /// Dispersion, so each Euler angle shifts by at most that many degrees.
        /// </summary>
        protected virtual Quaternion GetDispersion()
        {
            return Quaternion.Euler(Random.onUnitSphere * attachment.Spec.Dispersion) * muzzle.rotation;
        }

        public override void Fire(float deltaTime)
        {
            var muzzlePosition = muzzle.position;
            // Starts the bullet one frame of travel ahead of the muzzle, deltaTime times the
            // bullet speed.
            var pos = muzzlePosition + muzzle.forward * deltaTime * attachment.Spec.BulletSpeed;
            var rotation = GetDispersion();
            PoolManager.Pools["FX"].Spawn(MuzzleFX, muzzlePosition, rotation, muzzleHelper.MuzzleFollower);
            Transform bullet = PoolManager.Pools["FX"].Spawn(BulletProjectile, pos, rotation);
           
            MasterAudio.PlaySound3DAtVector3AndForget(Name, pos);
                
            var projectile = bullet.GetComponent<BulletProjectile>();
            projectile.Velocity = attachment.Spec.BulletSpeed;
            projectile.LifeTime = bulletLifeTime;
            projectile.Weapon = this;
            projectile.ImpactFX = ImpactFX;
            projectile.ImpactWhiffFX = ImpactWhiffFX;
            projectile.DelayBulletDespawnTime = DelayBulletDespawnTime;
            projectile.Range = attachment.Spec.Range;
            // Called after all fields are set, with both flags false and an empty hit.
            projectile.OnSpawned(false, false, new RaycastHit());
        }
    }
}
