using System.Collections;
using BehaviorDesigner.Runtime;
using Mech.Data;
using UnityEngine;
using UnityEngine.AI;

namespace DraraVan
{
    /// <summary>
    /// The body's status on the mech root: the vehicle's armour, and the armour shield summed from the armour parts.
    /// At zero hit points the mech is destroyed.
    /// </summary>
    public class SpaceEntityStatus : Status
    {
        /// <summary>Seconds the wreck stays before its owner removes it.</summary>
        private const float WreckTime = 3f;

        public MechVehicle Vehicle { get; set; }
        public int ArmorShieldMaxHitPoints { get; set; }
        public ReactiveInt ArmorShieldHitPoint { get; } = new ReactiveInt();

        public override int MaxHitPoint => (int)Vehicle.MaxArmor.Value;

        private bool isDestroyed;

        private void Awake()
        {
            HitPoint.OnChanged += OnHitPointChanged;
        }

        public void InitialArmorShieldHitPoints()
        {
            ArmorShieldHitPoint.Value = ArmorShieldMaxHitPoints;
        }

        /// <summary>
        /// On every client: the pilot's mech is marked destroyed and leaves its team's targets, an AI stops. An AI pilot
        /// comes back as its next mech; the player picks one in the selection panel.
        /// </summary>
        private void OnHitPointChanged(int hitPoint)
        {
            if (hitPoint > 0 || isDestroyed)
                return;
            isDestroyed = true;

            MechInfo mechInfo = GetComponent<MechInfo>();
            Targetable targetable = GetComponent<Targetable>();
            MatchmakingControl.Instance.PlayerMechs[mechInfo.PilotId][mechInfo.OperatingVehicleIndex].IsDestroyed = true;
            targetable.IsActive = false;
            ExobotBattleControl.Instance.TeamCtrl.RemoveMech(targetable.Team, mechInfo.PilotId);

            if (mechInfo.IsNPC)
            {
                GetComponent<BehaviorTree>().enabled = false;
                GetComponent<NavMeshAgent>().enabled = false;
                GetComponent<ExtraAIControl>().enabled = false;
                AIControlCenter.Instance.SpawnRemainAIEntity(mechInfo.PilotId);
            }
            else if (mechInfo.IsMainPlayer)
            {
                // Only a mech with a skill has the skill button set up.
                if (Vehicle.VehicleSkill?.SkillDatas?.Length > 0)
                    transform.Find("Mech Control/Skill").GetComponent<ExobotSkillControl>().DisableSkillButton();
                MechSelectionControl.Instance.OpenPanel(delay: WreckTime);
            }

            StartCoroutine(RemoveWreck());
        }

        private IEnumerator RemoveWreck()
        {
            yield return new WaitForSeconds(WreckTime);
            if (GetComponent<PhotonView>().isMine)
                PhotonNetwork.Destroy(gameObject);
        }
    }
}
