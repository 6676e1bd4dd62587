/*
 * Drives a mech's weapons and, for the local player, its aim. The Start coroutine waits for
 * ArmsRoot, the main UI and the main camera, then caches HUD parts and layer masks; Update does
 * nothing until isInitialized is set. Each frame, the local player's Update fills Aim from a
 * camera ray or from the lock-on target's nearest exo part. It pitches the arms, toggles the aim
 * icon, and starts or stops auto-fire guns; NPCs only refresh CanSeeTarget. Guns arrive per side
 * through SetSideGuns and must be split by SortGuns before the firing methods use them.
 */
using System.Collections;
using System.Collections.Generic;
using Mech.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DraraVan
{
    public class ExobotGunControl : MonoBehaviour
    {
        /// <summary>
        /// Aim state written each frame by Update for the main player. In the camera-ray cases,
        /// Vector runs from the camera to Position.
        /// </summary>
        public struct AimInfo
        {
            /// <summary>
            /// 目標點
            /// </summary>
            public Vector3 Position;
            /// <summary>
            /// 目標點向量
            /// </summary>
            public Vector3 Vector;

            /// <summary>
            /// Aim position has raycast any objects?
            /// </summary>
            public bool IsOnTarget; // 瞄準點是否有targeting到物件
            /// <summary>
            /// True while aim is locked on an exo part, and cleared when Update falls back to the
            /// camera ray.
            /// </summary>
            public bool IsOnAttachment;
            public Vector3 CameraForward;
            public Vector3 CameraPosition;
            /// <summary>
            /// The camera position pushed forward past the camera's follow distance; see its
            /// computation in Update.
            /// </summary>
            public Vector3 CameraStartPositionForRaycast;
        }

        #region Component Parameters - Public

        [HideInInspector]
        public Transform ArmsRoot;

        // camera
        [HideInInspector]
        public AimInfo Aim;

        #endregion

        #region Inspector Field

        [SerializeField]
        private Transform mechRoot;

        #endregion

        #region Component Parameters - Private

        /// <summary>
        /// Whether no environment collider lies between this mech's mid-height and Aim.Position. It
        /// is refreshed only for NPCs, at most once per canSeeTargetCheckInterval.
        /// </summary>
        public bool CanSeeTarget { get; private set; }

        private ExobotAimControl aimControl;
        private Transform cameraTransform;
        private Vector3 targetSize;
        private AimIconControl aimIcon;
        /// <summary>
        /// The target whose size data is cached; when aimControl.Target differs from it, Update
        /// reloads that data.
        /// </summary>
        private Transform previousTarget;

        private RectTransform aimIconRectTransform;
        private Quaternion initArmsRotation;
        private Vector3 initArmsEulerAngles;
        private RaycastHit[] onTargetHit;
        /// <summary>
        /// commonDetectLayer and environmentLayer are bit masks for raycasts, while playerLayer is
        /// a plain layer index compared against a hit object's layer.
        /// </summary>
        private int commonDetectLayer;
        private int environmentLayer;
        private int playerLayer;

        private CameraController cameraControl;
        /// <summary>
        /// Half the current target's definition height, added to its pivot to aim at its vertical
        /// middle.
        /// </summary>
        private float middleOfTarget;
        /// <summary>
        /// Last Aim position on Screen Y-axis
        /// </summary>
        private float lastVerticalAimOffset;

        private MechSearchTarget searchTargetControl;
        private IMechGun[] sideGuns;
        private MechInfo targetMechInfo;
        private bool isForceRotatedCamera;
        private Status targetStatus;
        private Vector3 selfSize;
        private float selfMiddleOfHeight;
        private AntiTargetedSkill antiTargetedSkill;
        private MechInfo mechInfo;
        private IMechGun[] nonAutoFireGuns;

        private IMechGun[] autoFireGuns;
        private FireRangeAssistant fireRangeAssistant;
        /// <summary>
        /// Guns per equip side. SetSideGuns replaces a side's array, and the check, fire and cease
        /// methods walk every side.
        /// </summary>
        private Dictionary<EquipSide, IMechGun[]> guns = new Dictionary<EquipSide, IMechGun[]>();

        private float lastCheckCanSeeTargetTime = 0f;
        /// <summary>
        /// At 0.1 seconds, the sight check runs at most ten times per second.
        /// </summary>
        private float canSeeTargetCheckInterval = 0.1f;

        private bool isInitialized = false;

        #endregion

        #region Unity Methods

        private IEnumerator Start()
        {
            // Requires the mech root to have a Mech Control/Aim child with an ExobotAimControl; a
            // missing child makes GetComponent run on null.
            aimControl = mechRoot.Find("Mech Control/Aim").GetComponent<ExobotAimControl>();

            // Wait for ExobotCustomizationControl to assign ArmsRoot
            while (ArmsRoot == null)
            {
                yield return null;
            }
            // The arms' rest pose: they ease back to it with no target and pitch relative to it
            // while aiming.
            initArmsRotation = ArmsRoot.localRotation;
            initArmsEulerAngles = ArmsRoot.localEulerAngles;

            GameObject mainUI;
            // Assigning inside the condition keeps the found UI object after the loop ends.
            while ((mainUI = GameObject.FindWithTag("Main UI")) == null
                || Camera.main == null)
            {
                yield return null;
            }

            cameraTransform = Camera.main.transform;
            aimIcon = mainUI.transform.Find("Canvas/Aim Icon").GetComponent<AimIconControl>();
            aimIcon.IsUpdateManually = true;
            aimIconRectTransform = aimIcon.GetComponent<RectTransform>();
            cameraControl = cameraTransform.GetComponent<CameraController>();
            searchTargetControl = mechRoot.Find("Mech Control/Search Target").GetComponent<MechSearchTarget>();
            fireRangeAssistant = mainUI.transform.Find("Canvas/Screen Center/Fire Range Assistant").GetComponent<FireRangeAssistant>();

            // Shifting 1 by a layer index gives that layer's bit, and OR-ing the bits yields a
            // mask that hits either layer.
            environmentLayer = 1 << LayerMask.NameToLayer("Environment") | 1 << LayerMask.NameToLayer("Ground");
            commonDetectLayer = environmentLayer // Environment edge
                                | 1 << LayerMask.NameToLayer("Default") // Player
                                | 1 << LayerMask.NameToLayer("AntiStuck"); // Player's AntiStuck
            playerLayer = LayerMask.NameToLayer("Default");

            mechInfo = mechRoot.GetComponent<MechInfo>();
            selfSize = mechInfo.Definition.Size;
            // Half the mech's own height, used as the origin height for the sight and target rays.
            selfMiddleOfHeight = selfSize.y * 0.5f;

            if (mechInfo.IsMainPlayer)
            {
                aimIcon.UIComponent.gameObject.SetActive(true);
                // The HUD's button fires the player's current mech's non-auto guns.
                Button fireAllButton = mainUI.transform.Find("Canvas/LowerRightButtons/FireAllButton").GetComponent<Button>();
                // Clearing first leaves a single handler when a new mech rebinds the same button.
                // The handler reads nonAutoFireGuns at click time, so SortGuns must have run by
                // then.
                fireAllButton.onClick.RemoveAllListeners();
                fireAllButton.onClick.AddListener(() => { foreach (IMechGun gun in nonAutoFireGuns) gun.StartShoot(); });
            }

            // Set last, so Update skips all work until every reference above is in place.
            isInitialized = true;
        }

        private void OnDestroy()
        {
            // The reloading indicator lives on the shared HUD, so it is hidden when this mech goes
            // away.
            if (aimIcon != null && aimIcon.Reloading != null && aimIcon.Reloading.activeSelf)
            {
                aimIcon.Reloading.SetActive(false);
            }
        }

        private void Update()
        {
            // NPCs refresh sight and then stop; everything after the next check is for the local
            // player only.
            if (isInitialized && mechInfo.IsNPC)
            {
                CheckCanSeeTarget();
            }

            if (!isInitialized || !mechInfo.IsMainPlayer)
                return;

            float deltaTime = Time.deltaTime;
            Aim.CameraForward = cameraTransform.forward;
            Aim.CameraPosition = cameraTransform.position;
            // With a camera Distance of 5, this point lies 16 units ahead of the camera along its
            // view.
            Aim.CameraStartPositionForRaycast = Aim.CameraPosition + Aim.CameraForward * (cameraControl.Distance + 11f);

            // The reloading indicator shows only while every auto-fire gun is reloading.
            if (GunReloadingCheck())
            {
                if (!aimIcon.Reloading.activeSelf)
                {
                    aimIcon.Reloading.SetActive(true);
                }
            }
            else
            {
                if (aimIcon.Reloading.activeSelf)
                {
                    aimIcon.Reloading.SetActive(false);
                }
            }

            if (aimControl.Target == null)
            {
                fireRangeAssistant.Display(false);

                if (aimIcon.UIComponent.gameObject.activeSelf)
                {
                    aimIconRectTransform.anchoredPosition = Vector2.zero;
                    aimIcon.UIComponent.gameObject.SetActive(false);
                }

                // targetStatus is cleared after a dead target's colour reset, so the reset happens
                // once.
                if (targetStatus != null && targetStatus.IsDead)
                {
                    aimIcon.ResetColor();
                    targetStatus = null;
                }

                // previousTarget becomes null here, so the next target acquired counts as new and
                // its data is reloaded.
                previousTarget = aimControl.Target;
                Aim.IsOnTarget = false;

                // Slow rotate back to init angle
                ArmsRoot.localRotation = Quaternion.Slerp(ArmsRoot.localRotation, initArmsRotation, deltaTime * 8);

                Ray cameraFacingRay = new Ray(cameraTransform.position, cameraTransform.forward);
                RaycastHit blockHit;
                // With no target, aim follows the camera centre: the first environment hit within
                // 1000 units, or else a point 1000 units along the view. IsOnTarget is set true in
                // both cases.
                if (Physics.Raycast(cameraFacingRay, out blockHit, 1000, environmentLayer))
                {
                    Aim.Position = blockHit.point;
                    Aim.IsOnTarget = true;
                    Aim.Vector = Aim.Position - cameraTransform.position;
                    return;
                }
                Aim.IsOnTarget = true;
                Aim.Vector = cameraFacingRay.direction * 1000;
                Aim.Position = cameraTransform.position + Aim.Vector;
                return;
            }

            if (previousTarget != aimControl.Target)
            {
                targetMechInfo = aimControl.Target.GetComponent<MechInfo>();
                targetStatus = aimControl.Target.GetComponent<Status>();
                // previousTarget is left unchanged on this return, so the lookup repeats every
                // frame until Definition exists.
                if (targetMechInfo.Definition == null)
                    return;

                previousTarget = aimControl.Target;

                targetSize = targetMechInfo.Definition.Size;
                middleOfTarget = targetSize.y * 0.5f;

                // Update fire range assistant's data
                fireRangeAssistant.UpdateRange(aimControl.Target, aimControl.TargetDistance);
            }

            Vector3 targetMiddlePos = aimControl.Target.position;
            targetMiddlePos.y += middleOfTarget;

            Vector3 angles = initArmsEulerAngles;
            if (ArmsRoot == null)
                return;
            Vector3 armsOrigin = ArmsRoot.position;
            float aimDistance = (Aim.Position - armsOrigin).magnitude;
            float aimHDistance = Aim.Position.y - armsOrigin.y;
            // Arm pitch comes from the aim point. With Aim.Position 10 units from the arms and 5
            // above them, asin(0.5) is 30 degrees, giving the rest angle minus 30. Aim.Position
            // here is the previous frame's value, since it is written further down. Slerp by
            // deltaTime*8 closes about 13% of the remaining angle per frame at 60 fps.
            angles.x = -Mathf.Asin(aimHDistance / aimDistance) * Mathf.Rad2Deg + initArmsEulerAngles.x;
            // Self-Arm rotate 
            ArmsRoot.localRotation = Quaternion.Slerp(ArmsRoot.localRotation, Quaternion.Euler(angles), deltaTime * 8);

            Vector3 bodyOrigin = mechRoot.position;
            bodyOrigin.y += selfMiddleOfHeight;
            Vector3 direction = targetMiddlePos - bodyOrigin;

            // Moves the ray origin half the mech's depth toward the target; a depth of 4 starts it
            // 2 units from the body centre.
            bodyOrigin += direction.normalized * selfSize.z * 0.5f;

            // Part targeting, the range display and auto-fire below happen only in lock-on camera
            // mode.
            if (cameraControl.CameraMode != CameraController.Mode.LOCK_ON)
                return;


            // Force camera stop auto rotation
            if (isForceRotatedCamera)
            {
                isForceRotatedCamera = false;
            }

            // 1. 判斷是否瞄中玩家
            bool isOnPlayerHit = false;
            RaycastHit targetRayHit;
            // A first hit on anything but the Default layer, such as environment or AntiStuck
            // colliders, leaves isOnPlayerHit false.
            if (Physics.Raycast(bodyOrigin, direction, out targetRayHit, 1000, commonDetectLayer))
            {
                isOnPlayerHit = targetRayHit.transform.gameObject.layer == playerLayer;
            }

            // Check target is in range or not
            bool isInRange = IsTargetInWeaponRange(aimControl.TargetDistance);
            // No matter the target is in range or not, display the status
            fireRangeAssistant.Display(isInRange);

            // Search Exobot parts
            Status exoPart = null;

            // Get exo part only if raycast has hit the player
            if (isOnPlayerHit)
            {
                // Parts are searched only when the ray reached the target's layer; otherwise aim
                // falls through to the camera ray below.
                exoPart = searchTargetControl.GetNearestExoPartByAngle(targetMechInfo.MechStatus, 15, true);
            }

            // Aim at Exobot part
            if (exoPart != null)
            {
                if (Aim.IsOnAttachment == false)
                {
                    Aim.IsOnAttachment = true;
                }
                Aim.IsOnTarget = true;

                // Space entity parts are aimed at the target's vertical middle. Other parts are
                // aimed at their box collider centre rotated into world space, or at their
                // transform position when they have no box.
                if (exoPart is SpaceEntityStatus)
                {
                    Aim.Position = targetMiddlePos;
                }
                else
                {
                    BoxCollider box = exoPart.GetComponent<BoxCollider>();
                    Aim.Position = exoPart.transform.position;
                    if (box != null)
                    {
                        Aim.Position += exoPart.transform.TransformDirection(box.center);
                    }
                }

                aimIcon.SetUIPosition(Aim.Position);

                // Auto-fire starts whenever a part is aimed, in range or not; range only decides
                // whether the icon shows.
                AutoFire();

                if (isInRange)
                {
                    if (!aimIcon.UIComponent.gameObject.activeSelf)
                        aimIcon.UIComponent.gameObject.SetActive(true);
                }
                else
                {
                    if (aimIcon.UIComponent.gameObject.activeSelf)
                        aimIcon.UIComponent.gameObject.SetActive(false);
                }

                // The firing colour shows while any gun on any side is in the Firing state.
                if (GunFiredCheck())
                {
                    aimIcon.SetFiringColor();
                }
                else
                {
                    aimIcon.ResetColor();
                }

                return;
            }

            if (aimIcon.UIComponent.gameObject.activeSelf)
                aimIcon.UIComponent.gameObject.SetActive(false);

            if (Aim.IsOnAttachment)
            {
                Aim.IsOnAttachment = false;
            }

            // With no part to aim at, aim falls back to the camera ray as in the no-target case,
            // and the auto-fire guns are stopped.
            Ray aimRay = new Ray(cameraTransform.position, cameraTransform.forward);
            RaycastHit blockAimRayHit;
            if (Physics.Raycast(aimRay, out blockAimRayHit, 1000, environmentLayer))
            {
                Aim.Position = blockAimRayHit.point;
                Aim.IsOnTarget = true;
                Aim.Vector = Aim.Position - cameraTransform.position;
            }
            else
            {
                Aim.IsOnTarget = true;
                Aim.Vector = aimRay.direction * 1000;
                Aim.Position = cameraTransform.position + Aim.Vector;
            }

            CeaseFire();
            aimIcon.ResetColor();
            aimIconRectTransform.anchoredPosition = Vector2.zero;
        }

        #endregion

        #region Other Methods

        private void CheckCanSeeTarget()
        {
            // Throttle that allows at most one raycast per interval.
            if (Time.time - lastCheckCanSeeTargetTime < canSeeTargetCheckInterval)
                return;

            lastCheckCanSeeTargetTime = Time.time;

            Vector3 origin = mechRoot.position;
            origin.y += selfMiddleOfHeight;
            Vector3 direction = Aim.Position - origin;

            // Update writes Aim.Position only for the main player, so for an NPC this reads
            // whatever the public Aim field holds.
            CanSeeTarget = !Physics.Raycast(origin, direction, direction.magnitude, environmentLayer);
        }

        private bool GunFiredCheck()
        {
            foreach (var gun in guns.Values)
            {
                foreach (var item in gun)
                {
                    if (item.GunState == WeaponState.Firing)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when at least one auto-fire gun exists and every one visited is reloading. For
        /// example, three auto guns with the second one firing end at false. The break leaves only
        /// the inner loop, but the false flag persists across later sides. Non-auto guns are
        /// ignored.
        /// </summary>
        private bool GunReloadingCheck()
        {
            bool isAllReloading = true;
            int counter = 0;

            foreach (var gun in guns.Values)
            {
                for (int i = 0; i < gun.Length; i++)
                {
                    if (!gun[i].IsAutoFire)
                        continue;

                    isAllReloading &= gun[i].GunState == WeaponState.Reloading;
                    counter++;
                    if (!isAllReloading)
                        break;
                }
            }
            return counter > 0 && isAllReloading;
        }

        /// <summary>
        /// Writes IsInFireRange on each gun it visits and returns true at the first one whose Range
        /// covers the distance. For example, distance 80 with ranges 50 and 100 marks the first gun
        /// false and the second true, then stops. Without Aim.IsOnTarget, no gun counts as in
        /// range.
        /// </summary>
        private bool IsTargetInWeaponRange(float checkDistance)
        {
            foreach (var gun in guns.Values)
            {
                for (int i = 0; i < gun.Length; i++)
                {
                    gun[i].IsInFireRange = checkDistance <= gun[i].Range && Aim.IsOnTarget;

                    if (gun[i].IsInFireRange)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when every gun on every side is destroyed, and also when no guns are registered.
        /// </summary>
        public bool IsDisarmed()
        {
            foreach (var gun in guns.Values)
            {
                foreach (var item in gun)
                {
                    if (item.GunState != WeaponState.Destroyed)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces one side's guns. Call SortGuns afterwards so the auto-fire and non-auto arrays
        /// include them.
        /// </summary>
        public void SetSideGuns(List<Firearm> gunsSet, List<WeaponAttachment> weaponAttachments, EquipSide side)
        {
            SetupGuns(gunsSet, weaponAttachments, side);
            guns[side] = sideGuns;
        }

        /// <summary>
        /// Pairs gunsSet[i] with weaponAttachments[i], so the attachment list needs at least as
        /// many entries as the gun list. Each gun receives its side and index, the same pair
        /// RemoteFire uses to find it.
        /// </summary>
        private void SetupGuns(IReadOnlyList<Firearm> gunsSet, IReadOnlyList<WeaponAttachment> weaponAttachments, EquipSide side)
        {
            sideGuns = new IMechGun[gunsSet.Count];
            for (int i = 0; i < gunsSet.Count; i++)
            {
                sideGuns[i] = gunsSet[i];
                sideGuns[i].Setup(mechRoot, weaponAttachments[i], this, side, i);
            }
        }

        public void SetupAntiTargetedSkill(AntiTargetedSkill skill)
        {
            antiTargetedSkill = skill;
        }

        /// <summary>
        /// 射擊標記的武器
        /// Trigger AIMING based non-manual weapon fire
        /// </summary>
        public void AutoFire()
        {
            // Does nothing before SortGuns has run, while this component is disabled, or while the
            // anti-targeted skill is in use.
            if (!enabled)
                return;

            if (autoFireGuns == null
                || (antiTargetedSkill != null && antiTargetedSkill.IsUsing))
            {
                return;
            }

            for (int i = 0; i < autoFireGuns.Length; i++)
            {
                autoFireGuns[i].StartShoot(false);
            }
            return;
        }

        /// <summary>
        /// Splits every registered gun by IsAutoFire into two arrays, rebuilt from scratch on each
        /// call.
        /// </summary>
        public void SortGuns()
        {
            List<IMechGun> autoFire = new List<IMechGun>();
            List<IMechGun> nonAuto = new List<IMechGun>();
            foreach (IMechGun[] gun in guns.Values)
            {
                for (int i = 0; i < gun.Length; i++)
                {
                    if (gun[i].IsAutoFire)
                    {
                        autoFire.Add(gun[i]);
                        continue;
                    }

                    nonAuto.Add(gun[i]);
                }
            }
            autoFireGuns = autoFire.ToArray();
            nonAutoFireGuns = nonAuto.ToArray();
        }

        /// <summary>
        /// Picks one non-auto gun uniformly; integer Random.Range excludes the upper bound, so
        /// three guns give index 0, 1 or 2. nonAutoFireGuns is read without a null check, so
        /// SortGuns must have run.
        /// </summary>
        public void RandomlyFireNonAutoWeapon()
        {
            if (!enabled)
                return;

            if ((antiTargetedSkill != null && antiTargetedSkill.IsUsing)
                || nonAutoFireGuns.Length == 0)
            {
                return;
            }

            int index = Random.Range(0, nonAutoFireGuns.Length);

            nonAutoFireGuns[index].StartShoot(false);
            return;
        }

        /// <summary>
        /// 停止射擊
        /// Trigger ceasing fire (non-manual)
        /// </summary>
        public void CeaseFire()
        {
            // Stops only auto-fire guns; manually fired guns keep their state.
            foreach (IMechGun[] gun in guns.Values)
            {
                for (int i = 0; i < gun.Length; i++)
                {
                    if (!gun[i].IsAutoFire)
                        continue;

                    gun[i].StopShoot();
                }
            }
        }

        /// <summary>
        /// Finds a gun by the side and index assigned in SetupGuns. An unknown side is ignored, but
        /// gunIndex must lie within that side's array.
        /// </summary>
        public void RemoteFire(float deltaTime, EquipSide side, int gunIndex, Quaternion weaponRotation)
        {
            if (!guns.ContainsKey(side) || !enabled)
                return;
            guns[side][gunIndex].Fire(deltaTime, weaponRotation);
        }

        #endregion
    }
}
