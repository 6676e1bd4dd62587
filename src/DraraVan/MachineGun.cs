/*
 * A machine gun whose shots rotate through six spawn points on a ring around the muzzle, each with
 * random spread, fired as pooled BulletProjectile instances. Start builds the ring once; Fire
 * takes the next point and advances the index.
 */
using DarkTonic.MasterAudio;
using PathologicalGames;
using UnityEngine;

namespace DraraVan
{
	public class MachineGun : AutomaticFirearm
	{
		private Vector3[] firePositions = new Vector3[6];
		private float circleRadius = 1.1f;
		private int positionIndex;

		protected override void Start()
		{
			base.Start();
			GenerateCirclePositions();
		}

		private void GenerateCirclePositions()
		{
			int firePositionCount = firePositions.Length;
			for (int i = 0; i < firePositionCount; i++)
			{
				// Points are 60 degrees apart in the muzzle's local XY plane, starting at the top:
				// i 0 gives (0, 1.1) and i 1 about (0.95, 0.55).
				float angle = (i * 1f / firePositionCount) * Mathf.PI * 2;
				float x = Mathf.Sin(angle) * circleRadius;
				float y = Mathf.Cos(angle) * circleRadius;
				firePositions[i] = new Vector3(x, y, 0);
			}
		}

        public override void Fire(float deltaTime)
        {
			// Wraps the index before it is used, so the points keep cycling.
			if (positionIndex >= firePositions.Length)
			{
				positionIndex = 0;
			}

            Vector3 spawnPos = muzzle.position;
            // TransformVector applies the muzzle's rotation and scale, so the ring turns with the
            // muzzle.
            Vector3 offset = muzzle.TransformVector(firePositions[positionIndex]);
            Vector3 bulletSpawnPos = spawnPos + offset;
            Vector3 bulletFirstPos = bulletSpawnPos + muzzle.forward * deltaTime * attachment.Spec.BulletSpeed;

		    // onUnitSphere scaled by Dispersion gives Euler angles of up to Dispersion degrees on
		    // each axis.
		    Quaternion spawnRot = Quaternion.Euler(Random.onUnitSphere * attachment.Spec.Dispersion) * muzzle.rotation;
			PoolManager.Pools["FX"].Spawn(MuzzleFX, bulletSpawnPos, spawnRot, muzzleHelper.MuzzleFollower);

			Transform bullet = PoolManager.Pools["FX"].Spawn(BulletProjectile, bulletFirstPos, spawnRot);
			MasterAudio.PlaySound3DAtVector3AndForget(Name, spawnPos);

			BulletProjectile projectile = bullet.GetComponent<BulletProjectile>();
			projectile.Velocity = attachment.Spec.BulletSpeed;
			projectile.LifeTime = bulletLifeTime;
			projectile.Weapon = this;
			projectile.ImpactFX = ImpactFX;
			projectile.ImpactWhiffFX = ImpactWhiffFX;
			projectile.DelayBulletDespawnTime = DelayBulletDespawnTime;
		    projectile.Range = attachment.Spec.Range;
		    projectile.OnSpawned(false, false, default(RaycastHit));
			
			positionIndex++;
		}
	}
}
