/*
 * Fires a burst of BulletsPerShoot pellets per Fire call, one pellet per frame through a
 * coroutine, each offset on a row-by-column grid around the muzzle. Start builds the collision
 * mask that every pellet uses. The grid cursor is kept across pellets and shots, so a burst
 * continues from the previous burst's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using Mech.Data;
using PathologicalGames;
using Random = UnityEngine.Random;

namespace DraraVan
{
    public class Shotgun : AutomaticFirearm
    {
        [SerializeField]
        private int row = 3;
        [SerializeField]
        private int column = 3;
        [SerializeField]
        private float muzzleGap = 0.7f;

        private int[] matrix = new int[2];

        private int layerMask;

        protected override void Start()
        {
            base.Start();
            // Pellets can hit the Enemy, Default, Environment, Ground and Shield layers.
            layerMask = (1 << LayerMask.NameToLayer("Enemy")) |
                        (1 << LayerMask.NameToLayer("Default")) |
                        (1 << LayerMask.NameToLayer("Environment")) |
                        (1 << LayerMask.NameToLayer("Ground")) | 
                        (1 << LayerMask.NameToLayer("Shield"));
        }

        public override void Fire(float deltaTime)
        {
            Vector3 pos = muzzle.position;
            PoolManager.Pools["FX"].Spawn(MuzzleFX, pos, muzzle.rotation, muzzleHelper.MuzzleFollower);
            
            MasterAudio.PlaySound3DAtVector3AndForget(Name, pos);
                
            // The muzzle flash and sound still play, but an inactive object fires no pellets,
            // since its coroutine could not run.
            if (gameObject == null || !gameObject.activeSelf)
            {
                return;
            }

            StartCoroutine(GeneratorBullet(deltaTime));
        }

        private IEnumerator GeneratorBullet(float deltaTime)
        {
            // The added +muzzleGap together with the -muzzleGap steps centres the grid; with gap
            // 0.7 on a 3-by-3 grid, the x and y shifts step through 0.7, 0 and -0.7.
            Vector3 bulletStartPosition = muzzle.localPosition + new Vector3(muzzleGap, muzzleGap, 0);

            for (int i = 0; i < attachment.Spec.BulletsPerShoot; i++)
            {
                var bulletOffsetPosition = new Vector3(matrix[0] * -muzzleGap, matrix[1] * -muzzleGap, muzzle.localPosition.z);
                Vector3 pos = muzzle.position + transform.TransformVector(bulletStartPosition + bulletOffsetPosition) + muzzle.forward * deltaTime * attachment.Spec.BulletSpeed;
                var rotation = Quaternion.Euler(Random.onUnitSphere * attachment.Spec.Dispersion) * muzzle.rotation;
                var projectile = PoolManager.Pools["FX"].Spawn(BulletProjectile, pos, rotation).GetComponent<BulletProjectile>();
                projectile.ImpactFX = ImpactFX;
                projectile.ImpactWhiffFX = ImpactWhiffFX;
                projectile.Velocity = attachment.Spec.BulletSpeed;
                projectile.LifeTime = bulletLifeTime;
                projectile.Weapon = this;
                projectile.layerMask = layerMask;
                projectile.Range = attachment.Spec.Range;
                projectile.OnSpawned(false,false,new RaycastHit());

                matrix[0]++;

                // Moves through a row, then to the next column, and wraps back to (0,0) after row
                // times column pellets.
                if (matrix[0] >= row)
                {
                    matrix[0] = 0;
                    matrix[1]++;
                }
                if (matrix[1] >= column)
                {
                    matrix[1] = 0;
                }

                // Waits one frame before the next pellet.
                yield return null;
            }
        }
    }
}
