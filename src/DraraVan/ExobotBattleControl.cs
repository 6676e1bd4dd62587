using System.Collections;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;

namespace DraraVan
{
    /// <summary>
    /// Starts the battle when its scene opens in the room: on the master the AI fill the free places and the start time
    /// is set; then the game counts as started and the player picks a mech. Holds the teams' mechs.
    /// </summary>
    public class ExobotBattleControl : MonoBehaviour
    {
        public static ExobotBattleControl Instance;

        public TeamControl TeamCtrl { get; } = new TeamControl();

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        private IEnumerator Start()
        {
            while (!PhotonNetwork.inRoom)
                yield return null;
            if (PhotonNetwork.isMasterClient)
            {
                AIControlCenter.Instance.GenerateAI();
                PhotonNetwork.room.SetCustomProperties(new Hashtable { { "BattleStartTime", PhotonNetwork.time } });
            }
            MatchmakingControl.Instance.IsGameStarted = true;
            MechSelectionControl.Instance.OpenPanel();
        }
    }
}
