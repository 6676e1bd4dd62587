/*
 * Spawns the local player's mech at a team spawn point over Photon and prepares the camera and
 * first-time tips. SpawnPlayerMech waits for the Team, SpawnPointIndex and GameSparksPlayerId
 * properties. It then instantiates the networked mech with its setup data and waits until MechInfo
 * has a Definition. After that it points the camera at the mech and queues any tutorial tips the
 * player has not watched yet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DraraVan
{
    public class MechSpawnControl : MonoBehaviour
    {
        public static MechSpawnControl Instance;

        public GameObject CurrentPlayerMech { get; private set; }

        [SerializeField]
        private Transform[] team0SpawnPoints;
        [SerializeField]
        private Transform[] team1SpawnPoints;

        private void Awake()
        {
            Instance = this;
        }

        public void OnDestroy()
        {
            Instance = null;
        }

        public Transform GetSpawnPoint(int team, int index)
        {
            // Team 0 uses the team-0 points and every other team value uses the team-1 points.
            return team == 0 ? team0SpawnPoints[index] : team1SpawnPoints[index];
        }

        public IEnumerator SpawnPlayerMech(int mechIndex)
        {
            var wait = new WaitForSeconds(0.1f);
            var player = PhotonNetwork.player;

            // Checks again every 0.1 seconds until all three player properties exist.
            while (!player.CustomProperties.ContainsKey("Team") || !player.CustomProperties.ContainsKey("SpawnPointIndex") || !player.CustomProperties.ContainsKey("GameSparksPlayerId"))
            {
                yield return wait;
            }

            int team = (int)player.CustomProperties["Team"];
            int spawnPointIndex = (int)player.CustomProperties["SpawnPointIndex"];
            string playerPilotId = player.CustomProperties["GameSparksPlayerId"].ToString();

            var point = team == 0 ? team0SpawnPoints[spawnPointIndex] : team1SpawnPoints[spawnPointIndex];
            // Instantiation data passed with the spawn: mech index, team, spawn point index, pilot
            // id and a false flag.
            object[] data = new object[] { mechIndex, team, spawnPointIndex, playerPilotId, false };
            CurrentPlayerMech = PhotonNetwork.Instantiate("Exobot", point.position, point.rotation, 0, data);

            // Definition is filled in by the mech's own setup code; camera and tips wait until it
            // is set.
            while (CurrentPlayerMech == null || CurrentPlayerMech.GetComponent<MechInfo>().Definition == null) //Wait for finish init data
            {
                yield return null;
            }

            Camera.main.GetComponent<CameraController>().SetupTarget(CurrentPlayerMech.transform);

            if(BattleTip.Instance != null && !BattleTip.Instance.IsWatchedTip(BattleTip.TipDefine.HowToPlay))
            {
                // Each tip runs on its own coroutine; the how-to-play tip appears after 3 seconds
                // and the battle-goal tip after 15, and both pause when shown.
                StartCoroutine(DisplayHowToPlayTip());
            }

            if(BattleTip.Instance != null && !BattleTip.Instance.IsWatchedTip(BattleTip.TipDefine.BattleGoal))
            {
                StartCoroutine(DisplayBattleGoalTip());
            }
        }

        private IEnumerator DisplayHowToPlayTip()
        {
            yield return new WaitForSeconds(3);
            BattleTip.Instance.ShowTip(BattleTip.TipDefine.HowToPlay, isPaused: true);
        }

        private IEnumerator DisplayBattleGoalTip()
        {
            yield return new WaitForSeconds(15);
            BattleTip.Instance.ShowTip(BattleTip.TipDefine.BattleGoal, isPaused: true);
        }
    }
}
