/*
 * Drives held-trigger firing for guns that spawn their shots through the subclass Fire(float).
 * StartShoot lets a shot through only when a jittered fire interval has passed and ownership, line
 * of sight, ammo and availability all allow it. PerformFire and FireBullet then work out how many
 * shots are due this frame. Offline, each shot goes straight to Fire(float, Quaternion); in a
 * room, it goes out as a "Fire" RPC to every client. Fire(float, Quaternion) aims the muzzle
 * before handing off to the subclass, and AmmoConsume counts down ammo and starts a reload when it
 * runs out.
 */
using UnityEngine;

namespace DraraVan
{
	public abstract class AutomaticFirearm : Firearm
	{
		private float timePassthrough;
		/// <summary>
		/// Seconds for which a line-of-sight result is reused before another raycast is made.
		/// </summary>
		private float canSeeTargetCheckInterval = 0.1f;
		private ZombotCameraShake cameraShake;
		private float lastFiredTime;

		private Unity.Collections.NativeArray<RaycastHit> results;
		private Unity.Collections.NativeArray<RaycastCommand> commands;
		private bool canSeeTargetLastResult;
		private float lastCheckCanSeeTargetTime;
		
		protected virtual void Start()
		{
			cameraShake = Camera.main.GetComponent<ZombotCameraShake>();
		}

        public override bool StartShoot(bool isForceShoot = false)
        {

			float fireDelay = attachment.Spec.FireRate;
			if (IsAutoFire)
			{
				// Auto fire jitters the interval by up to 20% either way, so a FireRate of 0.1
				// gives a delay anywhere from 0.08 to 0.12 seconds.
				fireDelay += Random.Range(-attachment.Spec.FireRate * 0.2f, attachment.Spec.FireRate * 0.2f);
			}

			bool isIntervalPassed = Time.time - lastFiredTime >= fireDelay;
			if (!photonView.isMine || GunState == WeaponState.Destroyed || !isIntervalPassed) 
			{
				return false;
			}

			// && binds tighter than ||, so the shot is refused in any of these cases: an unforced
			// auto-fire shot with a hidden target; an AI-controlled mech where both its gun
			// control and this gun lack sight; no ammo; a dead owner; or IsAvailable returning
			// false.
			if ((IsAutoFire && !isForceShoot && !CanSeeTarget() || mechInfo.IsControlledAI && !gunControl.CanSeeTarget && !CanSeeTarget()) 
			    || CurrentAmmo <= 0 || ownerStatus.IsDead || !IsAvailable())
			{
				// A destroyed or reloading gun keeps that state unless the owner is dead; in every
				// other case the gun drops back to Idle.
				if (GunState != WeaponState.Destroyed && GunState != WeaponState.Reloading || ownerStatus.IsDead)
				{
					if (GunState != WeaponState.Idle)
					{
						GunState = WeaponState.Idle;
					}
				}

				return false;
			}

			lastFiredTime = Time.time;
			GunState = WeaponState.Firing;
			// Seeding the timer with a full FireRate makes PerformFire's check pass, so the call
			// that starts firing always sends at least one shot.
			timePassthrough = attachment.Spec.FireRate;

			PerformFire();
            
            return true;
        }

		public override void StopShoot()
		{
			if (photonView != null && photonView.isMine && GunState != WeaponState.Destroyed && GunState != WeaponState.Reloading) 
			{
				GunState = WeaponState.Idle;
			}
		}

		/// <summary>
		/// NPC mechs only need the target within range. Player mechs raycast from the muzzle to the
		/// aim point against the obstruction layers, and the answer is cached for
		/// canSeeTargetCheckInterval.
		/// </summary>
		private bool CanSeeTarget()
		{
			if (IsIgnoreObstructions)
			{
				return true;
			}

			if (aimControl.Target == null)
			{
				return false;
			}

			if (aimControl.TargetDistance > attachment.Spec.Range)
			{
				return false;
			}

			if (mechInfo.IsNPC)
			{
				return aimControl.TargetDistance <= attachment.Spec.Range;
			}
			
			if (Time.time - lastCheckCanSeeTargetTime < canSeeTargetCheckInterval)
			{
				return canSeeTargetLastResult;
			}

			lastCheckCanSeeTargetTime = Time.time;

			Vector3 castStartPos = muzzle.position;

			Vector3 shootVec = gunControl.Aim.Position - castStartPos;
			// The ray ends at the aim point, so obstructions beyond the aim point don't block the
			// shot.
			canSeeTargetLastResult = !Physics.Raycast(castStartPos, shootVec, shootVec.magnitude, obstructionLayerMask);
			return canSeeTargetLastResult;
		}

		private void PerformFire()
		{
			timePassthrough += Time.deltaTime;
			if (timePassthrough >= attachment.Spec.FireRate)
			{
				FireBullet(timePassthrough);
				timePassthrough = 0;
			}
		}

		private void FireBullet(float deltaTime)
		{
			// Accumulated time sets the shot count. With FireRate 0.1 and 0.16 accumulated,
			// RoundToInt(1.6) gives 2 shots and a frameTime of 0.08; their bulletDelta values are
			// 0 and 0.08, which starts the second bullet further along its path.
			int shotCountThisFrame = Mathf.RoundToInt(deltaTime / attachment.Spec.FireRate);
			float frameTime = deltaTime / shotCountThisFrame;
			if (mechInfo.IsMainPlayer && CameraShakeDuration > 0)
			{
				cameraShake.Shake(CameraShakeDuration, CameraShakeMagnitude);
			}

			for (int i = 0; i < shotCountThisFrame; i++)
			{
				float bulletDelta = frameTime * i;
			    // With no room the shot runs locally. In a room, PhotonTargets.All delivers the
			    // RPC to every client, this one included, and the aim data travels with it so each
			    // client fires the same shot.
			    if (PhotonNetwork.room == null)
			    {
					Fire(bulletDelta, mTransform.rotation);
			    }
			    else
			    {
					// 0 is sent when there is no target.
					int targetViewID = 0;
					if (aimControl.Target != null)
					{
						targetViewID = aimControl.Target.GetComponent<PhotonView>().viewID;
					}

					photonView.RPC(
					    "Fire",
					    PhotonTargets.All,
					    bulletDelta,
					    equippedSide,
					    gunIndex,
					    mTransform.rotation,
						gunControl.Aim.Position,
						gunControl.Aim.Vector,
						gunControl.Aim.CameraForward,
						gunControl.Aim.CameraPosition,
						gunControl.Aim.CameraStartPositionForRaycast,
						gunControl.Aim.IsOnTarget,
						targetViewID,
					    PhotonNetwork.time,
					    System.DateTime.Now.Millisecond
					);
			    }
			    
			    AmmoConsume();
				if (HUDStatusHandler != null)
				{
					HUDStatusHandler.OnFired();
				}

				if (CurrentAmmo <= 0)
				{
					// Stops mid-frame once AmmoConsume has emptied the gun; AmmoConsume has
					// already started the reload by then.
					break;
				}
			}
		}

		public override void Fire(float deltaTime, Quaternion weaponRotation)
		{
			if (mTransform == null)
			{
				return;
			}

			// The rotation comes from the caller, so remote copies face the way the shooter did.
			mTransform.rotation = weaponRotation;

			skillControl.TryStopRunningSkill();

			Vector3 aimVec = gunControl.Aim.Position - muzzle.position;
			Quaternion lookAimRot = Quaternion.LookRotation(aimVec);
			// On target, the muzzle points straight at the aim point. Otherwise it blends from the
			// stick direction toward the aim point by distance/100: an aim point 50 units away
			// gives a halfway turn, and 100 or more points fully at it. With no stick input the
			// muzzle keeps its rotation.
			if (gunControl.Aim.IsOnTarget)
			{
				muzzle.rotation = lookAimRot;
			}
			else
			{
				if (gunControl.Aim.Vector.sqrMagnitude > 0)
				{
					Quaternion lookStickRot = Quaternion.LookRotation(gunControl.Aim.Vector);
					muzzle.rotation = Quaternion.Slerp(lookStickRot, lookAimRot, aimVec.magnitude / 100f);
				}
			}

			Fire(deltaTime);
		}

		protected void AmmoConsume()
		{
			// The Debug game state never spends ammo. In a room, only the owning client
			// decrements, so remote copies of the gun don't drain it too.
			if (BattleMain.Instance.CurrentGameState != GameState.Debug)
			{
			    if (PhotonNetwork.room == null || photonView.isMine)
			    {
			        CurrentAmmo--;
			    }
			}
			
			if (HUDStatusHandler != null)
			{
				// The HUD receives current ammo over maximum ammo as a fill ratio.
				HUDStatusHandler.UpdateAmmo(CurrentAmmo / attachment.EnhancedProperty.MaxAmmo.FinalValue);
			}

			if (CurrentAmmo <= 0)
			{
				TriggerReload();
			}
		}
	}
}
