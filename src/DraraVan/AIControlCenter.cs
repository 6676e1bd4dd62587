/*
 * Fills free player slots in a Photon room with AI pilots and manages the entities they control.
 * GenerateAI() starts one coroutine per team, and each coroutine sends a buffered GenerateAI RPC
 * for every empty spawn point. Every client that runs the RPC registers the NPC's name, mechs and
 * pilot in MatchmakingControl and adds it to a team. Only the master client instantiates the
 * networked "Exobot" scene object. Separate coroutines respawn an AI after a delay or remove it
 * when its slot is taken, and EnableAI runs the behaviour trees only on the master client.
 */
using BehaviorDesigner.Runtime;
using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace DraraVan
{
    public class AIControlCenter : Photon.PunBehaviour
    {
        public struct RPCs
        {
            public const string GenerateAI = "GenerateAI";
        }

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so a second instance overwrites it and destroying
        /// either one leaves it null.
        /// </summary>
        public static AIControlCenter Instance;
        /// <summary>
        /// Keyed by pilot id; RemoveAIEntityJob deletes entries and EnableAI skips values whose
        /// objects have been destroyed.
        /// </summary>
        public Dictionary<string, GameObject> GeneratedAIEntities = new Dictionary<string, GameObject>();
        /// <summary>
        /// Keyed by pilot id and filled once per NPC in GenerateAIJob; DelaySpawnEntity reads each
        /// pilot's TeamSetup from here to respawn it at the same slot.
        /// </summary>
        public Dictionary<string, Pilot> AIPilots = new Dictionary<string, Pilot>();
        /// <summary>
        /// Counts finished GenerateTeamAI coroutines and is never reset; the second one to finish
        /// marks generation complete.
        /// </summary>
        private int generatedTeamCount;

        public bool IsAllNPCsGenerated
        {
            get;
            private set;
        }

        private void Awake()
        {
            Instance = this;       
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        [PunRPC]
        public void GenerateAI(int team, int poolIndex, int spawnPoint)
        {
            // The arguments arrive over the network, so out-of-range team or pool indices are
            // silently ignored.
            if (team < 0 || team >= MatchmakingControl.Instance.AIPool.Length)
                return;
            if (poolIndex < 0 || poolIndex >= MatchmakingControl.Instance.AIPool[team].Length)
                return;
            StartCoroutine(GenerateAIJob(team, poolIndex, spawnPoint));
        }

        private IEnumerator GenerateAIJob(int team, int poolIndex, int spawnPoint)
        {
            if (PhotonNetwork.room == null)
                yield break;
            // Waits frame by frame until every player has Team and SpawnPointIndex, because
            // IsReplacedByPlayer casts both values without checking for them.
            while (!IsPlayerTeamDataReady())
                yield return null;
            // A human already on the same team and spawn point takes the slot, so no NPC is
            // created there.
            if (IsReplacedByPlayer(team, spawnPoint))
                yield break;
            NPC npc = MatchmakingControl.Instance.AIPool[team][poolIndex];
            if (npc == null)
                yield break;
            string id = npc.Id;
            // Stops a repeated or buffered-replay RPC for the same NPC before the Add calls below,
            // which throw on duplicate keys.
            if (MatchmakingControl.Instance.PlayerMechs.ContainsKey(id))
                yield break;
            MatchmakingControl.Instance.PlayerNames.Add(id, npc.Name);
            MatchmakingControl.Instance.PlayerMechs.Add(id, npc.Mechs);
            Pilot pilot = new Pilot
            {
                PilotId = id,
                IsAI = true
            };
            MatchmakingControl.Instance.Pilots.Add(id, pilot);
            AIPilots.Add(id, pilot);
            // Team is passed by ref so AddToTeam can replace the array; the returned TeamSetup
            // gives the slot used for spawning.
            TeamSetup teamSetup = TeamControl.AddToTeam(ref MatchmakingControl.Instance.Team, pilot, team, spawnPoint);
            // Every client keeps the pilot bookkeeping, but only the master client spawns the
            // room-owned entity.
            if (PhotonNetwork.isMasterClient)
            {
                UnityEngine.Random.InitState(DateTime.Now.Millisecond);
                // The integer Range excludes its upper bound, so with 3 mechs the starting mech
                // index is 0, 1 or 2.
                int len = MatchmakingControl.Instance.PlayerMechs[id].Length;
                SpawnAIEntity(id, UnityEngine.Random.Range(0, len), teamSetup);
            }
        }

        private bool IsPlayerTeamDataReady()
        {
            // Checks the first PlayerCount entries of playerList; one player missing either
            // property keeps the caller waiting.
            for (int i = 0; i < PhotonNetwork.room.PlayerCount; i++)
            {
                if (PhotonNetwork.playerList[i].CustomProperties.ContainsKey("Team") == false || PhotonNetwork.playerList[i].CustomProperties.ContainsKey("SpawnPointIndex") == false)
                    return false;
            }
            return true;
        }

        private bool IsReplacedByPlayer(int team, int spawnIndex)
        {
            for (int i = 0; i < PhotonNetwork.room.PlayerCount; i++)
            {
                int _team = (int)PhotonNetwork.playerList[i].CustomProperties["Team"];
                int _spawnIndex = (int)PhotonNetwork.playerList[i].CustomProperties["SpawnPointIndex"];
                if (team == _team && spawnIndex == _spawnIndex)
                    return true;
            }
            return false;
        }

        private void SpawnAIEntity(string pilotId, int entityIndex, TeamSetup teamSetup)
        {
            // The position of each value in this array is what the spawned Exobot receives as
            // instantiation data, so the order must not change.
            object[] initData = {
                entityIndex,
                teamSetup.Team,
                teamSetup.SpawnPointIndex,
                pilotId,
                true    // IsAI
            };
            Transform spawnPoint = MechSpawnControl.Instance.GetSpawnPoint(teamSetup.Team, teamSetup.SpawnPointIndex);
            // A scene object belongs to the room rather than to a player, and PUN lets only the
            // master client create it.
            PhotonNetwork.InstantiateSceneObject("Exobot", spawnPoint.position, spawnPoint.rotation, 0, initData);
        }

        public void SpawnRemainAIEntity(string pilotId)
        {
            if (MatchmakingControl.Instance.PlayerMechs.ContainsKey(pilotId) == false)
                return;
            Mech.Data.PlayerMech[] playerMechs = MatchmakingControl.Instance.PlayerMechs[pilotId];
            int index = 0;
            // Picks the first mech that is not destroyed. Flags [destroyed, alive, alive] give
            // index 1, and if all are destroyed the index stays 0.
            for (int i = 0; i < playerMechs.Length; i++)
            {
                if (playerMechs[i].IsDestroyed == false)
                {
                    index = i;
                    break;
                }
            }
            // Respawn waits between 9 and 12 seconds.
            StartCoroutine(DelaySpawnEntity(pilotId, index, UnityEngine.Random.Range(9.0f, 12.0f)));
        }

        private IEnumerator DelaySpawnEntity(string pilotId, int entityIndex, float delay)
        {
            yield return new WaitForSeconds(delay);
            // Holds off while the master role is changing hands, so the check below sees the
            // settled master.
            while (PhotonNetwork.masterClient == null || PhotonNetwork.masterClient.IsInactive)
                yield return null;
            if (PhotonNetwork.isMasterClient == false) // in case that master client has left
                yield break;
            if (AIPilots.ContainsKey(pilotId) == false)
                yield break;
            Pilot pilot = AIPilots[pilotId];
            SpawnAIEntity(pilotId, entityIndex, pilot.TeamSetup);
        }

        public void ForceRemoveAIEntity(int team, int spawnIndex)
        {
            StartCoroutine(RemoveAIEntityJob(team, spawnIndex));
        }

        private IEnumerator RemoveAIEntityJob(int team, int spawnIndex)
        {
            bool removed = false;
            // With no entities at all, the job ends here without scheduling a retry.
            if (GeneratedAIEntities.Count == 0)
                yield break;
            foreach (var info in AIPilots.Values)
            {
                // A pilot without an entity (not yet spawned, or removed before) is passed over.
                if (GeneratedAIEntities.ContainsKey(info.PilotId) == false)
                {
                    continue;
                }
                // Only the first pilot on the matching team and spawn point is removed, then the
                // loop stops.
                if (info.TeamSetup.Team == team && info.TeamSetup.SpawnPointIndex == spawnIndex)
                {
                    // Only the master destroys the networked object; other clients just drop their
                    // local records.
                    if (PhotonNetwork.isMasterClient)
                        PhotonNetwork.Destroy(GeneratedAIEntities[info.PilotId]);
                    GeneratedAIEntities.Remove(info.PilotId);
                    removed = true;
                    if (MatchmakingControl.Instance.PlayerMechs.ContainsKey(info.PilotId))
                        MatchmakingControl.Instance.PlayerMechs.Remove(info.PilotId);
                    ExobotBattleControl.Instance.TeamCtrl.RemoveMech(info.TeamSetup.Team, info.PilotId);
                    PlayerRecordControl.Instance.RemovePilotData(info.PilotId);
                    break;
                }
            }
            if (removed == false)
            {
                // Retries once a second while BattleStartTime is missing or less than 10 seconds
                // old. With a start time of 100.0, a check at 105 retries and a check at 110.5
                // gives up.
                if (PhotonNetwork.room.CustomProperties.ContainsKey("BattleStartTime") == false
                    || PhotonNetwork.time - (double)PhotonNetwork.room.CustomProperties["BattleStartTime"] < 10.0)
                {
                    yield return new WaitForSeconds(1.0f);
                    // Each retry starts a fresh coroutine instead of looping inside this one.
                    StartCoroutine(RemoveAIEntityJob(team, spawnIndex));
                }
            }
        }

        public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            // The new master client turns AI on, and every other client turns it off.
            EnableAI(newMasterClient.ID == PhotonNetwork.player.ID);
        }

        public void EnableAI(bool enable)
        {
            foreach (var pilotObject in GeneratedAIEntities.Values)
            {
                if (pilotObject == null)
                    continue;

                var behaviorTree = pilotObject.GetComponent<BehaviorTree>();
                // Only objects whose tree state differs are changed; a dead entity gets only its
                // tree toggled, and its NavMeshAgent and ExtraAIControl stay as they were.
                if (behaviorTree != null && behaviorTree.enabled != enable)
                {
                    behaviorTree.enabled = enable;

                    if (pilotObject.GetComponent<SpaceEntityStatus>().IsDead == false)
                    {
                        pilotObject.GetComponent<NavMeshAgent>().enabled = enable;
                        pilotObject.GetComponent<ExtraAIControl>().enabled = enable;
                        if (PhotonNetwork.inRoom)
                            pilotObject.GetComponent<PhotonAnimatorView>().ResetStreamQueue();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the room is already full.
        /// </summary>
        public void GenerateAI()
        {
            if (MatchmakingControl.Instance.MaxPlayers - PhotonNetwork.room.PlayerCount > 0)
            {
                StartCoroutine(GenerateTeamAI(MatchmakingControl.Instance.Team[0], 0));
                StartCoroutine(GenerateTeamAI(MatchmakingControl.Instance.Team[1], 1));
            }
        }

        private IEnumerator GenerateTeamAI(Pilot[] pilots, int team)
        {
            // Slots below pilots.Length count as taken, and the rest up to index 4 are filled. Two
            // humans give spawn points 2, 3 and 4 with pool indices 0, 1 and 2. A full team sends
            // no RPC but still counts toward completion.
            for (int spawnPoint = pilots.Length, poolIndex = 0; spawnPoint < 5; spawnPoint++, poolIndex++)
            {
                // AllBuffered lets players who join later receive the same RPC and build the same
                // pilots.
                photonView.RPC("GenerateAI", PhotonTargets.AllBuffered, team, poolIndex, spawnPoint);
                // The integer Range gives a pause of 1, 2 or 3 seconds between NPCs.
                yield return new WaitForSeconds(UnityEngine.Random.Range(1, 4));
            }

            // The completion flag is set by whichever team's coroutine finishes second. The room
            // property shares it with the other clients.
            if (++generatedTeamCount == 2)
            {
                IsAllNPCsGenerated = true;
                PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "IsGeneratedAllNPCs", 1 } });
            }
        }
    }
}
