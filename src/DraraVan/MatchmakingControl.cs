using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using GameSparks.Api.Requests;
using Mech.Data;
using Newtonsoft.Json;
using TurboSquad;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;

namespace DraraVan
{
    /// <summary>
    /// Kept across scenes. A match request joins the room, publishes the player's place (Team, SpawnPointIndex,
    /// GameSparksPlayerId), records the battle's pilots with their mechs and the AI pool, and loads the battle once
    /// the room is full or the wait for more players is over (the AI then take the free places).
    /// </summary>
    public class MatchmakingControl : MonoBehaviour
    {
        public static MatchmakingControl Instance;

        public NPC[][] AIPool;
        public Dictionary<string, PlayerMech[]> PlayerMechs = new Dictionary<string, PlayerMech[]>();
        public Dictionary<string, string> PlayerNames = new Dictionary<string, string>();
        public Dictionary<string, Pilot> Pilots = new Dictionary<string, Pilot>();
        public Pilot[][] Team = { new Pilot[0], new Pilot[0] };
        /// <summary>Two teams of five spawn points.</summary>
        public int MaxPlayers = 10;

        [SerializeField]
        private string battleScene = "Exobot_Battle";
        /// <summary>Seconds the room waits for more players.</summary>
        [SerializeField]
        private int waitForPlayersTime = 10;
        private Coroutine searchCoroutine;

        public bool IsGameStarted { get; set; }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        /// <summary>A new request drops the one before.</summary>
        public void RequestMatch()
        {
            CancelMatchRequest();
            searchCoroutine = StartCoroutine(SearchMatch());
        }

        public void CancelMatchRequest()
        {
            if (searchCoroutine != null)
                StopCoroutine(searchCoroutine);
            PhotonNetwork.LeaveRoom();
            PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Team", null }, { "SpawnPointIndex", null }, { "GameSparksPlayerId", null } });
        }

        private IEnumerator SearchMatch()
        {
            // The player's GameSparks account is the pilot; without an answer no match is found.
            string pilotId = null, pilotName = null;
            new AccountDetailsRequest().Send(response =>
            {
                if (response.HasErrors)
                    return;
                pilotId = response.UserId;
                pilotName = response.DisplayName;
            });
            while (pilotId == null)
                yield return null;

            PhotonNetwork.CreateRoom(null);
            IsGameStarted = false;
            PlayerMechs = new Dictionary<string, PlayerMech[]>();
            PlayerNames = new Dictionary<string, string>();
            Pilots = new Dictionary<string, Pilot>();
            Team = new[] { new Pilot[0], new Pilot[0] };
            AIPool = LoadAIPool();

            // The player takes the next place of the team with fewer players.
            int[] players = new int[2];
            foreach (PhotonPlayer other in PhotonNetwork.playerList)
            {
                if (other != PhotonNetwork.player && other.CustomProperties["Team"] is int otherTeam)
                    players[otherTeam]++;
            }
            int team = players[0] <= players[1] ? 0 : 1;
            PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Team", team }, { "SpawnPointIndex", players[team] }, { "GameSparksPlayerId", pilotId } });

            Pilot pilot = new Pilot { PilotId = pilotId, IsAI = false };
            Pilots.Add(pilotId, pilot);
            PlayerNames.Add(pilotId, pilotName);
            PlayerMechs.Add(pilotId, SendMechs(GameMain.Instance.Player.Mechs.Values));
            TeamControl.AddToTeam(ref Team, pilot, team, players[team]);

            for (int wait = waitForPlayersTime; wait > 0 && PhotonNetwork.room.PlayerCount < MaxPlayers; wait--)
            {
                yield return new WaitForSeconds(1);
                MatchmakingUIControl.Instance.UpdateESTNumber((wait - 1).ToString());
            }
            MatchmakingUIControl.Instance.DisableCancelSearchMatchButton();
            SceneManager.LoadScene(battleScene);
        }

        /// <summary>The mechs as the room passes them on, as data: the battle changes none of the player's own.</summary>
        private static PlayerMech[] SendMechs(IEnumerable<PlayerMech> mechs)
        {
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            return JsonConvert.DeserializeObject<PlayerMech[]>(JsonConvert.SerializeObject(mechs.ToArray(), settings), settings);
        }

        /// <summary>The AI pilots of the data (style_1, style_2...), dealt in turn to the two teams.</summary>
        private static NPC[][] LoadAIPool()
        {
            var pool = new[] { new List<NPC>(), new List<NPC>() };
            NPC npc;
            for (int i = 0; (npc = ExoAssetControl.Instance.LoadData<NPC>(Constants.Asset.AIStyleFolder, Constants.Asset.AIStylePrefix + (i + 1))) != null; i++)
                pool[i % 2].Add(npc);
            return new[] { pool[0].ToArray(), pool[1].ToArray() };
        }
    }
}
