using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using EnumDefine.Mech;
using Mech.Data;
using TurboSquad;
using UnityEngine;
using UnityEngine.AI;

namespace DraraVan
{
    /// <summary>
    /// On the Exobot root: builds the mech it was instantiated for (instantiation data: mech index, team, spawn index,
    /// pilot id, is AI) on every client, and enters it in the battle. Definition is set last, when the mech is ready; its
    /// positions are recorded from then on.
    /// </summary>
    public class ExobotCustomizationControl : MonoBehaviour
    {
        [SerializeField]
        private ExobotGunControl gunControl;
        [SerializeField]
        private ExobotSkillControl skillControl;
        [SerializeField]
        private ExobotAimControl aimControl;

        private IEnumerator Start()
        {
            yield return GenerateMech();
        }

        public IEnumerator GenerateMech()
        {
            object[] data = GetComponent<PhotonView>().instantiationData;
            int mechIndex = (int)data[0];
            int team = (int)data[1];
            string pilotId = (string)data[3];
            bool isAI = (bool)data[4];

            // Other clients get the pilot's mechs with the matchmaking data, maybe after the mech.
            while (!MatchmakingControl.Instance.PlayerMechs.ContainsKey(pilotId))
                yield return null;
            PlayerMech mech = MatchmakingControl.Instance.PlayerMechs[pilotId][mechIndex];

            MechInfo mechInfo = GetComponent<MechInfo>();
            mechInfo.PilotId = pilotId;
            mechInfo.IsNPC = isAI;
            mechInfo.OperatingVehicleIndex = mechIndex;
            Targetable targetable = GetComponent<Targetable>();
            targetable.Team = team;
            if (!isAI)
            {
                // A player's mech has no AI; an agent would also make its skills treat it as AI.
                DestroyImmediate(GetComponent<NavMeshAgent>());
                DestroyImmediate(GetComponent<BehaviorTree>());
                DestroyImmediate(GetComponent<ExtraAIControl>());
            }
            // Only the player's own mech searches targets from the camera; the others' targets are set for them.
            aimControl.enabled = mechInfo.IsMainPlayer;

            GameObject body = Instantiate(VehiclePool.Instance.Pool[mech.Vehicle.Model], transform);
            body.transform.localPosition = Vector3.zero;
            body.transform.localRotation = Quaternion.identity;
            body.SetActive(true);
            MechArmsSetup armsSetup = body.GetComponent<MechArmsSetup>();
            mechInfo.SpineNode = armsSetup.Spine;
            foreach (CustomParticleCulling culling in body.GetComponentsInChildren<CustomParticleCulling>())
                culling.SetCullingGroup(transform);

            // The builder adds the parts' armour to the vehicle's, so a rebuilt mech starts from the vehicle's own.
            mech.Vehicle.CalculateStats();
            SpaceEntityStatus bodyStatus = GetComponent<SpaceEntityStatus>();
            bodyStatus.Owner = gameObject;
            bodyStatus.Index = (int)MechPart.SpaceEntity;
            bodyStatus.Vehicle = mech.Vehicle;
            List<Status> statuses = new List<Status> { bodyStatus };
            yield return MechBuilder.Instance.Setup(mech, armsSetup, gunControl, team, mechInfo, statuses);
            mechInfo.MechStatus = statuses.ToArray();
            bodyStatus.HitPoint.Value = bodyStatus.MaxHitPoint;
            gunControl.SortGuns();
            skillControl.SetupSkill(mech, mechInfo.IsMainPlayer);

            ExobotBattleControl.Instance.TeamCtrl.AddMech(team, pilotId, targetable);
            PlayerRecordControl.Instance.AddPilotData(pilotId);
            if (isAI)
            {
                AIControlCenter.Instance.GeneratedAIEntities[pilotId] = gameObject;
                AIControlCenter.Instance.EnableAI(PhotonNetwork.isMasterClient);
            }

            mechInfo.Definition = body.GetComponent<VehicleDefinition>();
            gunControl.ArmsRoot = armsSetup.ArmsRoot;
            GetComponent<MovePositionHistory>().StartRecord();
        }
    }
}
