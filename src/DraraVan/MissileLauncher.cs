/*
 * Fires one homing missile per Fire call, moving the launch point through a row-by-column grid of
 * muzzle offsets. Each shot spawns pooled muzzle and projectile effects and plays the weapon
 * sound. A raycast toward the aim point can switch the homing target to whatever active targetable
 * it hits. The missile's settings are then filled from the weapon spec and its start velocity and
 * angle are randomized. The grid index persists across calls.
 */
using System;
using UnityEngine;
using DarkTonic.MasterAudio;
using EnumDefine.Mech;
using Mech.Data;
using PathologicalGames;
using Random = UnityEngine.Random;

namespace DraraVan
{
    public class MissileLauncher : AutomaticFirearm
    {
        [SerializeField]
        private int row = 1;
        [SerializeField]
        private int column = 1;
        [SerializeField]
        private float muzzleGap = 0.7f;

        /// <summary>
        /// Grid cursor: index 0 runs over rows and index 1 over columns; each value is multiplied
        /// by -muzzleGap for the launch offset.
        /// </summary>
        private int[] matrix = new int[2];
        private Vector3 muzzleMovement;

        [SerializeField]
        private LayerMask targetDetectingLayer;

        public override bool IsAvailable()
        {
            // Needs an aim target within Range; there is no line-of-sight check here.
            return aimControl != null && aimControl.Target != null && aimControl.TargetDistance <= Range;
        }

        public override void Fire(float deltaTime)
        {
            muzzleMovement.Set(matrix[0] * -muzzleGap, matrix[1] * -muzzleGap, muzzle.localPosition.z);
            // The spawn point is shifted by the grid offset and pushed ahead by one frame of
            // travel, for example 2 units at speed 100 and a delta of 0.02.
            Vector3 pos = muzzle.position + transform.TransformVector(muzzleMovement) + muzzle.forward * deltaTime * attachment.Spec.BulletSpeed;
            // Rotates the muzzle by a random vector on the unit sphere scaled by Dispersion, so
            // each Euler angle is off by at most Dispersion degrees.
            Quaternion muzzleRotation = Quaternion.Euler(UnityEngine.Random.onUnitSphere * attachment.Spec.Dispersion) * muzzle.rotation;
            PoolManager.Pools["FX"].Spawn(MuzzleFX, muzzle.position, muzzleRotation, muzzleHelper.MuzzleFollower);
            Transform projectile = PoolManager.Pools["FX"].Spawn(BulletProjectile, pos, muzzleRotation);
            
            MasterAudio.PlaySound3DAtVector3AndForget(Name, pos);
                
            Transform target = aimControl.Target;
            Vector3 direction = gunControl.Aim.Position - pos;
            RaycastHit hitInfo;
            // If the ray toward the aim point hits an active targetable other than the owner, the
            // missile homes on that instead of the aim control's target.
            if (Physics.Raycast(pos, direction, out hitInfo, attachment.Spec.Range, targetDetectingLayer))
            {
                Targetable targetable = hitInfo.transform.GetComponent<Targetable>();
                if (hitInfo.transform != Owner && targetable != null && targetable.IsActive)
                {
                    // Homes on the struck collider when it carries a Status, such as an exo part,
                    // and otherwise on the hit transform.
                    target = hitInfo.collider.GetComponent<Status>() == null ? hitInfo.transform : hitInfo.collider.transform;
                }
            }
            var missile = projectile.GetComponent<Missile>();
            missile.Settings.Velocity = attachment.Spec.BulletSpeed;
            missile.Settings.LifeTime = bulletLifeTime;
            missile.Settings.Weapon = this;
            missile.Settings.ImpactFX = ImpactFX;
            missile.Settings.Target = target;
            missile.Settings.Owner = Owner.gameObject;
            missile.Settings.WhiffFX = ImpactWhiffFX;
            missile.Settings.ExplosionSFX = explosionSFXName;
            missile.Settings.DelayBulletDespawnTime = DelayBulletDespawnTime;
            missile.Settings.InitialVelocityFactor = 1.5f;

            // Integer Random.Range excludes the upper bound, so this gives 1 to 5, and the angle
            // below gives 1 or 2.
            int randomInitVelocityFactor = Random.Range(1, 6);
            MinMaxInt minMaxVelocityFactor = new MinMaxInt(-randomInitVelocityFactor, -randomInitVelocityFactor);
            int randomAngle = Random.Range(1, 3);
            MinMaxInt minMaxInitAngle = new MinMaxInt(-randomAngle, randomAngle);
            missile.Initialize(minMaxVelocityFactor, minMaxInitAngle);

            
            matrix[0]++;

            // With row 3 and column 2, the cursor goes (0,0), (1,0), (2,0), (0,1), (1,1), (2,1)
            // and then back to (0,0).
            if (matrix[0] >= row)
            {
                matrix[0] = 0;
                matrix[1]++;
            }
            if (matrix[1] >= column)
            {
                matrix[1] = 0;
            }

        }
    }
}
