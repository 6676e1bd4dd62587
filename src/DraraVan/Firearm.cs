/*
 * Base for every mech gun: it holds the weapon's prefabs and tuning, wires itself to its owner
 * mech in Setup and turns hits into damage. Setup must run before any shot, since it fetches the
 * owner's components, fills ammo, sizes the splash buffer and copies spec values. OnHitTarget and
 * ApplySplashDamage work out a per-bullet damage and send it to the owner's CombatDamageHandler,
 * and SplashDamage spreads a share of it around the impact point. Ammo refills either all at once
 * through TriggerReload and the Reload coroutine, or a little at a time in Update when the spec
 * sets a continuity reload amount.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DarkTonic.MasterAudio;
using Mech.Data;
using PathologicalGames;
using UnityEngine;

namespace DraraVan
{
	public abstract class Firearm : MonoBehaviour, IWeaponReaction, IMechGun
	{
	    public string Name;
		public Transform MuzzleFX;
		public Transform BulletProjectile;
		public Transform ImpactFX;
		public Transform ImpactWhiffFX;
		public AudioClip FireSFX;
		public AudioClip HitSFX;
		public AudioClip ExplosionSFX;
		public float CameraShakeDuration;
		public float CameraShakeMagnitude;

		[HideInInspector]
		public WeaponStatusHandler HUDStatusHandler;
	    public Transform Owner;
		public int CurrentAmmo { get; set; } = 0;
		public WeaponState GunState { get; set; }
		public bool IsAutoFire { get; set; }
		public bool IsInFireRange { get; set; } = false;
		public float Range { get; set; }
		public float FireRate { get; private set; }
	    public GunSpec DesignSpec;
	    public float DelayBulletDespawnTime = 0f;
		/// <summary>
		/// Multiplies per-hit damage; subclasses change it.
		/// </summary>
		protected float weaponDamageModifier = 1;
		/// <summary>
		/// Per-object lookups of the parent Targetable and Status. Null results are kept too, so
		/// GetComponentInParent runs only once per object.
		/// </summary>
		private Dictionary<GameObject, Targetable> targetTargetableCache = new Dictionary<GameObject, Targetable>();
		private Dictionary<GameObject, Status> targetStatusCache = new Dictionary<GameObject, Status>();
	    private readonly StringBuilder stringBuilder = new StringBuilder();
		/// <summary>
		/// Reused by SplashDamage so that each Targetable is damaged once per blast.
		/// </summary>
		private Dictionary<Targetable, int> splashHitTargets = new Dictionary<Targetable, int>();
		protected int ContinuityReloadAmmoPerSecond;

		[SerializeField]
		protected bool IsIgnoreObstructions = false;
		[SerializeField]
		protected Transform muzzle;

		protected Muzzle muzzleHelper;
		protected WeaponAttachment attachment;
		protected int gunIndex;
		protected EquipSide equippedSide;
		protected Targetable targetable;
		protected PhotonView photonView;
		protected CombatDamageHandler damageHandler;
		protected ExobotGunControl gunControl;
	    protected ExobotAimControl aimControl;
	    protected ExobotSkillControl skillControl;
		protected bool isFriendlyFire;
        protected float bulletLifeTime;
		protected Transform mTransform;
	    protected MechInfo mechInfo;
	    protected int obstructionLayerMask;
	    protected string explosionSFXName;
	    protected PhotonRPCAdapter RPCAdapter;
        protected SpaceEntityStatus ownerStatus;
        private string hitSFXName;
	    private int attachmentLayer;
	    private RaycastHit[] splashRaycastHits;
		public abstract void Fire(float deltaTime);
		public abstract void Fire(float deltaTime, Quaternion weaponRotation);

		public abstract bool StartShoot(bool isForceShoot = false);
		public abstract void StopShoot();

		protected virtual void Awake()
		{
			mTransform = transform;
		    // obstructionLayerMask covers Environment and Ground for line-of-sight rays;
		    // attachmentLayer covers Default and Shield for splash queries.
		    obstructionLayerMask = 1 << LayerMask.NameToLayer("Environment") | 1 << LayerMask.NameToLayer("Ground");
		    attachmentLayer = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Shield");
		}
		
		float continuityReloadTimer;
		private void Update()
		{
			if (GunState == WeaponState.Destroyed)
			{
				return;
			}

			// While ammo is below max, every ReloadTime seconds adds
			// ContinuityReloadAmmoPerSecond, clamped to max. With max 30, an amount of 3 and ammo
			// 29, the sum is 32, which is clamped to 30. The timer only advances while ammo is
			// short, and TriggerReload refuses these guns.
			if (ContinuityReloadAmmoPerSecond > 0)
			{
				if (CurrentAmmo < attachment.EnhancedProperty.MaxAmmo.FinalValue)
				{
					if (continuityReloadTimer >= attachment.EnhancedProperty.ReloadTime.FinalValue)
					{
						continuityReloadTimer = 0;
						CurrentAmmo += ContinuityReloadAmmoPerSecond;
						if (CurrentAmmo > attachment.EnhancedProperty.MaxAmmo.FinalValue)
						{
							CurrentAmmo = (int)attachment.EnhancedProperty.MaxAmmo.FinalValue;
						}

						if (HUDStatusHandler != null)
						{
							HUDStatusHandler.UpdateAmmo(CurrentAmmo / attachment.EnhancedProperty.MaxAmmo.FinalValue);
						}
					}

					continuityReloadTimer += Time.deltaTime;
				}
			}
		}

		public void OnHitTarget(Vector3 hitPos, GameObject target)
	    {
			stringBuilder.Length = 0;
            if (!targetTargetableCache.ContainsKey(target))
	        {
	            targetTargetableCache.Add(target, target.GetComponentInParent<Targetable>());
	        }

	        if (!targetStatusCache.ContainsKey(target))
	        {
	            targetStatusCache.Add(target, target.GetComponentInParent<Status>());
	        }

            // Spec damage is split across the bullets of one shot, scaled, then truncated: 100
            // damage, 4 bullets, a vehicle modifier of 1 and a weaponDamageModifier of 0.5 give
            // 12.5, stored as 12.
            int damagePerHit = (int)(attachment.EnhancedProperty.Damage.FinalValue / attachment.Spec.BulletsPerShoot * attachment.Vehicle.DamageModifier * weaponDamageModifier);
			MasterAudio.PlaySound3DAtVector3AndForget(hitSFXName, hitPos);
	        if (targetTargetableCache[target] != null)
	        {
	            // Damage goes only to other teams unless friendly fire is on; objects with no
	            // Targetable take none.
	            if (targetable.Team != targetTargetableCache[target].Team || isFriendlyFire)
	            {
	                if (damageHandler != null)
	                {
	                    damageHandler.ApplyDamage(hitPos, target, damagePerHit, targetStatusCache[target].Index);
	                }
	            }
	        }

			// Splash uses floor(damagePerHit × SplashDamageRatio). The direct target is not left
			// out of the splash, so it can take both.
			if (DesignSpec.SplashDamageRatio > 0)
			{
			    SplashDamage(Mathf.FloorToInt(damagePerHit * DesignSpec.SplashDamageRatio), hitPos);
			}
	    }

	    public void ApplySplashDamage(Vector3 hitPos)
	    {
            // Same per-bullet formula as OnHitTarget, for a splash with no direct hit.
            int damage = (int)(attachment.EnhancedProperty.Damage.FinalValue / attachment.Spec.BulletsPerShoot * attachment.Vehicle.DamageModifier * weaponDamageModifier);
			if (DesignSpec.SplashDamageRatio > 0)
	        {
                SplashDamage(Mathf.FloorToInt(damage * DesignSpec.SplashDamageRatio), hitPos);
            }
	    }

	    private void SplashDamage(int damage, Vector3 hitPos)
	    {
	        // Casts a sphere of radius SplashDamageRange 0.1 upward from hitPos. The buffer was
	        // sized in Setup from SplashDamageMaxHitCount, so hits past that count are dropped.
	        int splashHitCount = Physics.SphereCastNonAlloc(hitPos, DesignSpec.SplashDamageRange, Vector3.up,
	            splashRaycastHits, 0.1f, attachmentLayer);

	        splashHitTargets.Clear();
            for (int i = 0; i < splashHitCount; i++)
			{
				var go = splashRaycastHits[i].collider.gameObject;
                if (!targetTargetableCache.ContainsKey(go))
                {
                    targetTargetableCache.Add(go, go.GetComponentInParent<Targetable>());
                }

                if (!targetStatusCache.ContainsKey(go))
                {
                    targetStatusCache.Add(go, go.GetComponentInParent<Status>());
                }

                // A mech touched on several colliders takes splash once, because its Targetable is
                // recorded after the first damaged collider. Allies that were refused are not
                // recorded.
                if (targetTargetableCache[go] != null && !splashHitTargets.ContainsKey(targetTargetableCache[go]))
                {
                    if (targetable.Team != targetTargetableCache[go].Team || isFriendlyFire)
                    {
                        if (damageHandler != null)
                        {
                            damageHandler.ApplyDamage(hitPos, go, damage, targetStatusCache[go].Index);
                        }

                        splashHitTargets.Add(targetTargetableCache[go], 1);
                    }
                }
            }
        }

		public void Setup(Transform attachmentOwner, WeaponAttachment weaponAttachment, ExobotGunControl gunCtrl, EquipSide side, int weaponIndex)
		{
			// An Owner assigned beforehand is kept.
			if (Owner == null)
            {
                Owner = attachmentOwner;
            }

			photonView 			= Owner.GetComponent<PhotonView>();
            RPCAdapter          = Owner.GetComponent<PhotonRPCAdapter>();
			damageHandler 		= Owner.GetComponent<CombatDamageHandler>();
			targetable 			= Owner.GetComponent<Targetable>();
			// Find returns null if these child paths are missing under the owner, and GetComponent
			// then throws.
			aimControl 			= Owner.Find("Mech Control/Aim").GetComponent<ExobotAimControl>();
		    skillControl 		= Owner.Find("Mech Control/Skill").GetComponent<ExobotSkillControl>();
		    ownerStatus 		= Owner.GetComponent<SpaceEntityStatus>();
			equippedSide 		= side;
			gunIndex 			= weaponIndex;
			gunControl 			= gunCtrl;
			attachment 			= weaponAttachment;

			SetupMuzzle(Owner);
			// Seconds a bullet lives to cover the weapon's range: a range of 300 at speed 150
			// gives 2.
			bulletLifeTime = attachment.Spec.Range / attachment.Spec.BulletSpeed;
			CurrentAmmo = (int)attachment.EnhancedProperty.MaxAmmo.FinalValue;
			
			if (HUDStatusHandler != null)
			{
				// 1 shows a full magazine on the HUD.
				HUDStatusHandler.UpdateAmmo(1);
			}
			
		    mechInfo = Owner.GetComponent<MechInfo>();
			IsAutoFire = attachment.Spec.IsAutoFire;
			hitSFXName = Name + "_Hit";
			explosionSFXName = Name + "_Explosion";
            Range = attachment.Spec.Range;
            FireRate = attachment.Spec.FireRate;

			splashRaycastHits = new RaycastHit[DesignSpec.SplashDamageMaxHitCount];

		    ContinuityReloadAmmoPerSecond = attachment.Spec.ContinuityReloadAmmoPerSecond;
		}

		private void SetupMuzzle(Transform parent)
		{
			muzzleHelper = muzzle.GetComponent<Muzzle>();
			muzzleHelper.Setup(parent);
		}

		public Transform GetMuzzleTransform()
		{
			return muzzle;
		}

		public MechInfo GetMechInfo()
		{
			return mechInfo;
		}

		public virtual bool IsAvailable()
		{
			return true;
		}

		/// <summary>
		/// Refused for continuity-reload guns, while reloading or destroyed, and when the magazine
		/// is full. Otherwise the magazine is emptied even if partly full, firing stops, and Reload
		/// runs for ReloadTime.
		/// </summary>
		public void TriggerReload()
		{
			float reloadTime = attachment.EnhancedProperty.ReloadTime.FinalValue;
			int maxAmmo = (int)(attachment.EnhancedProperty.MaxAmmo.FinalValue);
			if (ContinuityReloadAmmoPerSecond > 0 || GunState == WeaponState.Reloading || GunState == WeaponState.Destroyed || 
				CurrentAmmo == maxAmmo)
			{
				return;
			}

			CurrentAmmo = 0;

			StopShoot();

			GunState = WeaponState.Reloading;

			StartCoroutine(Reload(reloadTime));
			if (HUDStatusHandler != null)
			{
				HUDStatusHandler.Reload(reloadTime);
			}
		}

		protected IEnumerator Reload(float reloadTime)
		{
			yield return new WaitForSeconds(reloadTime);

			// A gun destroyed during the wait stays empty and never returns to Idle.
			if (GunState == WeaponState.Destroyed)
			{
				yield break;
			}

			CurrentAmmo = (int)attachment.EnhancedProperty.MaxAmmo.FinalValue;

			GunState = WeaponState.Idle;

			if (HUDStatusHandler != null)
			{
				HUDStatusHandler.UpdateAmmo(1);
			}
		}
	}
}
