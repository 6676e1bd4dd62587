/*
 * A missile launcher that only fires at a locked target at least 250 units away. Each shot spawns
 * a pooled JerichoMissile set up with speed, lifetime, target and effects.
 */
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;

namespace DraraVan
{
	public class JerichoMissileLauncher : AutomaticFirearm
	{
		public override bool IsAvailable()
		{
			if (aimControl == null || aimControl.Target == null || aimControl.TargetDistance < 250f)
			{
				return false;
			}

			return true;
		}

		public override void Fire(float deltaTime)
		{
			Vector3 bulletSpawnPos = muzzle.position + muzzle.forward * deltaTime * attachment.Spec.BulletSpeed;

			Transform projectile = PoolManager.Pools["FX"].Spawn(BulletProjectile, bulletSpawnPos, muzzle.rotation);
			MasterAudio.PlaySound3DAtVector3AndForget(Name, muzzle.position);
			JerichoMissile missile = projectile.GetComponent<JerichoMissile>();
			var setting = missile.Settings;
			setting.Velocity = attachment.Spec.BulletSpeed;
			setting.LifeTime = bulletLifeTime;
			setting.Weapon = this;
			setting.ImpactFX = ImpactFX.name;
			setting.Target = aimControl.Target;
			setting.Owner = Owner.gameObject;
			setting.ExplosionSFX = explosionSFXName;
			setting.DelayBulletDespawnTime = DelayBulletDespawnTime;
			missile.Initialize();

			// Set after Initialize, which decides SubMissileCount, so each hit deals that share of
			// the damage: 4 sub-missiles give 0.25.
			weaponDamageModifier = 1 / (float)missile.SubMissileCount;
			
			// The flash points along the muzzle's forward, turned by the missile's LaunchAngle
			// about the muzzle's left axis.
			PoolManager.Pools["FX"].Spawn(MuzzleFX, muzzle.position, Quaternion.LookRotation(Quaternion.AngleAxis(missile.LaunchAngle, -muzzle.right) * muzzle.forward));
		}
	}
}
