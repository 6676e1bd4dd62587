/*
 * Fires a gravity-affected grenade at the point under the camera's aim. Fire spawns the muzzle
 * effect and the projectile, then measures the distance to the camera ray's hit point, or else to
 * a locked target. GetShootAngle turns that distance into a launch angle using the projectile
 * range formula.
 */
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;

namespace DraraVan
{
	public class FragLauncher : AutomaticFirearm
	{
	    private int detectLayer;
		private float gravity;

		protected override void Awake()
		{
			base.Awake();
		    detectLayer = 1 << LayerMask.NameToLayer("Environment") | 1 << LayerMask.NameToLayer("Ground") |
		                  1 << LayerMask.NameToLayer("Default");
			gravity = Physics.gravity.y;
		}

		public override void Fire(float deltaTime)
		{
			Vector3 spawnPos = muzzle.position;
			Quaternion spawnRot = muzzle.rotation;
			// The grenade starts deltaTime × speed ahead, matching the time it would already have
			// flown since its shot was due.
			Vector3 bulletFirstPos = spawnPos + muzzle.forward * deltaTime * attachment.Spec.BulletSpeed;

			MasterAudio.PlaySound3DAtVector3AndForget(Name, spawnPos);
			PoolManager.Pools["FX"].Spawn(MuzzleFX, spawnPos, spawnRot, muzzleHelper.MuzzleFollower);

			Transform bullet = PoolManager.Pools["FX"].Spawn(BulletProjectile, bulletFirstPos, spawnRot);
			GravityBulletProjectile projectile = bullet.GetComponent<GravityBulletProjectile>();

			Vector3 camPos = gunControl.Aim.CameraStartPositionForRaycast;

    		Vector3 targetPos = camPos + gunControl.Aim.CameraForward * attachment.Spec.Range;
			Vector3 camToTarget = targetPos - spawnPos;

	        float distance = attachment.Spec.Range;
			RaycastHit camHit;
			// A camera-ray hit, which can also be on the Default layer, sets both direction and
			// distance. With no hit, the grenade heads for the far point at Range, and the
			// distance shortens to a locked target inside range.
			if (Physics.Raycast(camPos, gunControl.Aim.CameraForward, out camHit, attachment.Spec.Range, detectLayer))
			{
			    camToTarget = camHit.point - spawnPos;
			    distance = camToTarget.magnitude;
            }
			else
			{
				if (aimControl.Target != null && aimControl.TargetDistance < attachment.Spec.Range)
				{
				    distance = aimControl.TargetDistance;
				}
			}

		    projectile.Weapon = this;
			projectile.ImpactPrefab = ImpactFX.name;
			projectile.ExplosionSFX = explosionSFXName;
			projectile.Owner = Owner.gameObject;

	        // g is gravity.y times the projectile's GravityScaler, so its sign decides which way
	        // the angle turns about muzzle.right.
	        float angle = GetShootAngle(distance, attachment.Spec.BulletSpeed, projectile.GravityScaler * gravity);
			projectile.Shoot(Quaternion.AngleAxis(angle, muzzle.right) * camToTarget.normalized * attachment.Spec.BulletSpeed);
		}

	    private float GetShootAngle(float distance, float v, float g)
	    {
	        // From range R = v² sin(2θ)/g comes θ = ½ asin(gR/v²). With v = 50, g = -9.81 and R =
	        // 100, gR/v² is -0.3924 and θ is about -11.55 degrees. Beyond reach, |gR/v²| exceeds 1
	        // and asin gives NaN, so the grenade is launched straight along the line.
	        float angle = 0.5f * Mathf.Asin(g * distance / (v * v)) * Mathf.Rad2Deg;
	        if (float.IsNaN(angle))
	        {
	            angle = 0;
	        }

	        return angle;
	    }
	}
}
