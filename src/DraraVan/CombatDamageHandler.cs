/*
 * Applies this mech's hits to a target part and records who hit it. ApplyDamage resolves the hit
 * object to its owning mech root through AddComponentsToCache. The Status cache is keyed by the
 * hit object, and the other caches by the owner root. Every client records the last and recent
 * attackers, but only the master client changes hit points. Offline, it subtracts them directly
 * and spawns damage text; in a room, it sends a buffered ApplyStatus RPC on the owner's view.
 * Hatred toward this attacker is raised last, when the owner has a hatred control.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace DraraVan
{
    /// <summary>
    /// 處理 AI "攻過來" (被動攻撃), 讓被擊中的 AI 找出正確的 target (仇恨清單)
    /// </summary>
    public class CombatDamageHandler : MonoBehaviour
    {
        /// <summary>
        /// Keyed by the hit object itself, since a hit can land on any child collider. A null
        /// Status is cached too, so such an object is skipped on every later hit without another
        /// lookup.
        /// </summary>
        private readonly Dictionary<GameObject, Status> targetStatusCache = new Dictionary<GameObject, Status>();
        private readonly Dictionary<GameObject, MechInfo> targetInfoCache = new Dictionary<GameObject, MechInfo>();
        private readonly Dictionary<GameObject, RimColorFXControl> targetRimColorCache = new Dictionary<GameObject, RimColorFXControl>();
        private readonly Dictionary<GameObject, BehaviorTree> targetAICache = new Dictionary<GameObject, BehaviorTree>();
        private readonly Dictionary<GameObject, PhotonView> targetPhotonViewCache = new Dictionary<GameObject, PhotonView>();
        private readonly Dictionary<GameObject, AITargetHatredControl> targetHatredCtrlCache = new Dictionary<GameObject, AITargetHatredControl>();

        /// <summary>
        /// Components on this attacker, read in Start; ApplyDamage dereferences mechInfo and
        /// photonView, so Start must have run before the first hit.
        /// </summary>
        private MechInfo mechInfo;
        private Transform targetMechMovementTransform;
        private PhotonView photonView;
        private BehaviorTree AIControl;

        private void Start()
        {
            mechInfo = GetComponent<MechInfo>();
            photonView = GetComponent<PhotonView>();
            AIControl = GetComponent<BehaviorTree>();
        }

        /// <summary>
        /// statusIndex ref: enum MechPart
        /// </summary>
        public void ApplyDamage(Vector3 hitPos, GameObject target, int damage, int statusIndex)
        {
            // Inactive or destroyed targets take no damage.
            if (target == null || !target.activeSelf)
                return;

            // Zero or negative damage still lands as one point, so a caller passing 0 deals 1 and
            // every accepted hit registers.
            if (damage <= 0)
                damage = 1;

            // Must run before any cache read below, because the dictionaries are indexed directly
            // and would throw on a missing key.
            AddComponentsToCache(target);

            if (targetStatusCache[target] == null || targetStatusCache[target].Owner == null)
                return;

            // All per-mech caches below are keyed by this owner root, not by the part that was
            // hit.
            GameObject targetMasterRoot = targetStatusCache[target].Owner;

            // With a 4-entry MechStatus array, index 4 or higher is logged and the hit is dropped.
            if (statusIndex >= targetInfoCache[targetMasterRoot].MechStatus.Length)
            {
                Debug.LogWarningFormat("Mech status index is outside bound of MechStatus array. target is AI? {0}, pilot: {1} required index: {2}, status size: {3}", targetInfoCache[targetMasterRoot].IsNPC, target.name, statusIndex, targetInfoCache[targetMasterRoot].MechStatus.Length);
                return;
            }

            if (targetInfoCache[targetMasterRoot].MechStatus[statusIndex] == null
                || statusIndex >= targetInfoCache[targetMasterRoot].MechStatus.Length
                || targetInfoCache[targetMasterRoot].MechStatus[statusIndex].IsDead)
            {
                return;
            }

            // The destructible-attachment tip goes to the local player when one of their parts is
            // hit while that tip is not yet marked watched.
            if (targetInfoCache[targetMasterRoot].IsMainPlayer
                && BattleTip.Instance != null
                && !BattleTip.Instance.IsWatchedTip(BattleTip.TipDefine.AttachmentDestructible))
            {
                BattleTip.Instance.ShowTip(BattleTip.TipDefine.AttachmentDestructible, true);
            }

            if (targetInfoCache[targetMasterRoot] != null)
            {
                targetInfoCache[targetMasterRoot].LastHitPlayer = gameObject;

                // Maps each attacker to the time of its latest hit. An existing entry is
                // overwritten rather than added, since Dictionary.Add throws on a duplicate key.
                if (!targetInfoCache[targetMasterRoot].RecentlyHitPlayers.ContainsKey(mechInfo))
                {
                    targetInfoCache[targetMasterRoot].RecentlyHitPlayers.Add(mechInfo, Time.time);
                }
                else
                {
                    targetInfoCache[targetMasterRoot].RecentlyHitPlayers[mechInfo] = Time.time;
                }
            }

            // The attacker bookkeeping above runs on every client; the hit-point change below runs
            // only on the master client.
            if (!PhotonNetwork.isMasterClient)
                return;

            // Not in a room, so no RPC can be sent: the part's hit points drop here and the damage
            // number is spawned locally.
            if (!PhotonNetwork.inRoom)
            {
                targetInfoCache[targetMasterRoot].MechStatus[statusIndex].HitPoint.Value -= damage;

                if (DamageTextGenerator.Instance != null)
                {
                    // Space entity parts and exo or attachment parts are passed to the damage text
                    // as different target kinds.
                    DamageTextGenerator.DamageTarget damageTarget = targetInfoCache[targetMasterRoot].MechStatus[statusIndex] is SpaceEntityStatus
                        ? DamageTextGenerator.DamageTarget.SpaceEntity
                        : DamageTextGenerator.DamageTarget.AttachmentOrExo;

                    DamageTextGenerator.Instance.Spawn(damage, hitPos, (int)damageTarget);
                }
            }
            else
            {
                // Buffered to all clients, so players joining later replay the hit. The attacker's
                // view ID travels with the part index and damage.
                targetPhotonViewCache[targetMasterRoot].RPC("ApplyStatus", PhotonTargets.AllBuffered, statusIndex, photonView.viewID, damage);

                PlayerRecordControl.Instance.AddDamageDealt(mechInfo.PilotId, damage);

                // For an AI attacker, if the hit status would reach zero or below, its behaviour
                // tree's AttackTarget is cleared; for example, 30 hit points taking 30 damage
                // gives 0.
                if (AIControl != null && targetStatusCache[target].HitPoint.Value - damage <= 0)
                {
                    AIControl.SetVariable("AttackTarget", null);
                }
            }

            // Hatred toward this attacker rises by the same amount as the damage dealt.
            if (targetHatredCtrlCache.ContainsKey(targetMasterRoot)
                && targetHatredCtrlCache[targetMasterRoot] != null)
            {
                targetHatredCtrlCache[targetMasterRoot].AddHatred(gameObject, damage);
            }
        }

        /// <summary>
        /// Fills the caches lazily, with one component lookup the first time each object or root is
        /// seen; later hits cost only dictionary lookups. No entry is ever removed.
        /// </summary>
        private void AddComponentsToCache(GameObject target)
        {
            if (target == null)
                return;

            if (!targetStatusCache.ContainsKey(target))
            {
                // GetComponentInParent checks the hit object and then its ancestors, so a hit on a
                // child collider resolves to the part's Status.
                targetStatusCache.Add(target, target.GetComponentInParent<Status>());
            }

            if (targetStatusCache[target] == null || targetStatusCache[target].Owner == null)
            {
                return;
            }

            GameObject targetMasterRoot = targetStatusCache[target].Owner;

            if (!targetInfoCache.ContainsKey(targetMasterRoot))
            {
                targetInfoCache.Add(targetMasterRoot, targetMasterRoot.GetComponent<MechInfo>());
            }

            if (!targetRimColorCache.ContainsKey(targetMasterRoot))
            {
                targetRimColorCache.Add(targetMasterRoot, targetMasterRoot.GetComponent<RimColorFXControl>());
            }

            if (!targetPhotonViewCache.ContainsKey(targetMasterRoot))
            {
                targetPhotonViewCache.Add(targetMasterRoot, targetMasterRoot.GetComponent<PhotonView>());
            }

            if (!targetAICache.ContainsKey(targetMasterRoot))
            {
                targetAICache.Add(targetMasterRoot, target.GetComponent<BehaviorTree>());
            }

            if (!targetHatredCtrlCache.ContainsKey(targetMasterRoot))
            {
                // Searched from the root upward, so a hatred control above the mech root is also
                // found; the stored value may be null.
                targetHatredCtrlCache.Add(targetMasterRoot, targetMasterRoot.GetComponentInParent<AITargetHatredControl>());
            }
        }
    }
}
