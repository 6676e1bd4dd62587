/*
 * Drives the game through the test host from the signed-in lobby into a battle and checks each
 * stage: the matchmaking search with its cancel and time limit, the AI the master fills free spawn
 * points with, the player's mech choice and spawn, how parts, guns, armour and skills are set up,
 * the snapshot shown for selection, and leaving the app mid-search. Search, EnterBattle and
 * SpawnPlayer build on one another, each reaching a later state, and AIAt looks up a spawned AI by
 * team and spawn point. Time passes only through Frames and EngineHost.Run, so every wait is
 * either a bounded loop or a fixed run followed by an assert.
 */
using System.Collections.Generic;
using System.Linq;
using DraraVan;
using Example;
using Mech.Data;
using TurboSquad;
using UI.Battle.Presenters;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BattleFlowTests : GameTest
    {
        /// <summary>
        /// The signed-in player's pilot id, the key under which the room keeps this player's mechs,
        /// name and Pilot entry.
        /// </summary>
        internal const string Pilot = "pilot-0001";

        /// <summary>Signs in, opens the matchmaking panel and presses search, as the lobby's battle button does.</summary>
        static MatchmakingUIControl Search(System.Action inLobby = null)
        {
            // inLobby runs after sign-in and before the battle button is pressed, so a caller can
            // act in the lobby before the search begins.
            LobbyTests.Lobby();
            inLobby?.Invoke();
            Commands.Click(Commands.Find("Canvas/Lobby/Battle"));
            // The panel is read through its static Instance, so it must exist once the button's
            // click has been handled.
            return MatchmakingUIControl.Instance;
        }

        /// <summary>Searches until the match is found and the battle has started.</summary>
        internal static void EnterBattle(System.Action inLobby = null)
        {
            Search(inLobby);
            // Allows up to 400 single frames for the match to be found and the battle scene to
            // load; if they run out, the assert below fails instead of the loop hanging. Two more
            // frames then run before callers look at the battle.
            for (int i = 0; i < 400 && EngineHost.ActiveScene.name != Scenes.Battle; i++)
                Frames(1);
            Assert.Equal(Scenes.Battle, EngineHost.ActiveScene.name);
            Frames(2);
        }

        internal static GameObject SpawnPlayer(int mech, System.Action inLobby = null)
        {
            EnterBattle(inLobby);
            // Clicking the numbered button picks that mech. Eight frames cover the delay before
            // the mech is set up, which the selection test shows as no definition right after the
            // click and one after 1 + 7 frames.
            Commands.Click(Commands.Find("Mech Selection/Canvas/Panel/Mech " + mech));
            Frames(8);
            return MechSpawnControl.Instance.CurrentPlayerMech;
        }

        /// <summary>
        /// Finds the one AI pilot placed at that team and spawn point (Single throws if none or
        /// several match) and returns the object spawned under its pilot id.
        /// </summary>
        internal static GameObject AIAt(int team, int spawnPoint) => AIControlCenter.Instance.GeneratedAIEntities[AIControlCenter.Instance.AIPilots.Values
            .Single(p => p.TeamSetup.Team == team && p.TeamSetup.SpawnPointIndex == spawnPoint).PilotId];

        [Fact]
        public void SearchCountsCanBeCancelledAndLoadsTheBattleOnceTheWaitIsOver()
        {
            MatchmakingUIControl ui = Search();
            // The panel's cancel button and its seconds and estimate texts, fetched by field name
            // from the UI control.
            var cancel = Field<Button>(ui, "cancelSearchMatchButton");
            var seconds = Field<Text>(ui, "searchMatchSecNumber");
            var est = Field<Text>(ui, "searchMatchEST");
            Assert.True(cancel.interactable);
            Assert.Equal(("1s", "[EST. -s]"), (seconds.text, est.text));

            // In the room the player has a place and its mechs, sent as data; the AI pool is dealt to both teams.
            Assert.Equal(new object[] { 0, 0, Pilot }, new[] { "Team", "SpawnPointIndex", "GameSparksPlayerId" }.Select(k => PhotonNetwork.player.CustomProperties[k]));
            MatchmakingControl match = MatchmakingControl.Instance;
            Assert.Equal(new[] { "Rrex", "Titan" }, match.PlayerMechs[Pilot].Select(m => m.Vehicle.Name));
            // The room's first mech holds a different vehicle object from the player's own mech
            // 501.
            Assert.NotSame(GameMain.Instance.Player.Mechs[501].Vehicle, match.PlayerMechs[Pilot][0].Vehicle);
            Assert.Equal(new[] { 1, 5, 2, 4 }, match.PlayerMechs[Pilot][0].EquippedAttachments.Values.SelectMany(p => p).Select(p => p.PlayerPartId));
            Assert.Equal("Pilot001", match.PlayerNames[Pilot]);
            // AIPool is indexed by team; team 0's pool is checked by id and team 1's by name.
            Assert.Equal(new[] { "npc-01", "npc-03", "npc-05", "npc-07", "npc-09" }, match.AIPool[0].Select(n => n.Id));
            Assert.Equal(new[] { "Brute", "Dart", "Flint", "Hex", "Jolt" }, match.AIPool[1].Select(n => n.Name));
            // Before any AI joins, the player is the only member of team 0, and the team holds the
            // same Pilot object as Pilots.
            Assert.Same(match.Pilots[Pilot], match.Team[0].Single());

            // Running 2.1 s of frames takes the count from 1s to 3s and brings in an estimate of 8
            // s. After cancel, three more seconds leave the count at 3s, so it has stopped; the
            // room is left and the player's custom properties are cleared.
            EngineHost.Run(2.1f, Commands.FrameTime);
            Assert.Equal(("3s", "[EST. 8s]"), (seconds.text, est.text));
            Commands.Click(cancel.gameObject);
            EngineHost.Run(3, Commands.FrameTime);
            Assert.Equal("3s", seconds.text);
            Assert.False(PhotonNetwork.inRoom);
            Assert.Empty(PhotonNetwork.player.CustomProperties);

            // Found: the cancel button goes off, then the battle loads.
            ui.SearchMatch();
            bool cancelOff = false;
            // The loop runs until the cancel button compares equal to null, as an object destroyed
            // with its scene does, or until 400 frames pass. cancelOff keeps the button's state
            // from the last frame in which it still existed, so the assert shows it was switched
            // off before it went.
            for (int i = 0; i < 400 && cancel != null; i++)
            {
                cancelOff = !cancel.interactable;
                Frames(1);
            }
            Assert.True(cancelOff);
            Assert.Equal(Scenes.Battle, EngineHost.ActiveScene.name);
            Assert.True(PhotonNetwork.inRoom);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ANewSearchRestartsTheCountAnd300SecondsWithoutAMatchPressCancel()
        {
            LobbyTests.Lobby();
            // A wait for players of 1000, set by field name, is far past the 300-second limit, so
            // in this test only the limit can end the search.
            Scenes.Set(MatchmakingControl.Instance, "waitForPlayersTime", 1000);
            MatchmakingUIControl ui = MatchmakingUIControl.Instance;
            ui.SearchMatch();
            // The first search runs 100 s in half-second frames before a second SearchMatch. The
            // count then reads 1s again, so a new search restarts it instead of going on from 100.
            EngineHost.Run(100, 0.5f);
            ui.SearchMatch();
            var seconds = Field<Text>(ui, "searchMatchSecNumber");
            Assert.Equal("1s", seconds.text);
            // The count starts at 1s, so 299.5 s later it reads 300s with the room still joined.
            // One more second passes the limit, which leaves the room, clears the player's
            // properties and returns to the lobby scene.
            EngineHost.Run(299.5f, 0.5f);
            Assert.Equal("300s", seconds.text);
            Assert.True(PhotonNetwork.inRoom);
            EngineHost.Run(1, 0.5f);
            Assert.False(PhotonNetwork.inRoom);
            Assert.Empty(PhotonNetwork.player.CustomProperties);
            Assert.Equal(Scenes.Lobby, EngineHost.ActiveScene.name);
        }

        [Fact]
        public void TheMasterFillsTheFreeSpawnPointsWithAIOneToThreeSecondsApart()
        {
            EnterBattle();
            AIControlCenter center = AIControlCenter.Instance;
            // Records each AI's team and the game time of the frame in which it was first seen.
            var spawned = new List<(int team, float time)>();
            // Runs up to 600 frames, until nine AI exist and the center reports all generated.
            // Skipping the entries already recorded takes only those added since the last frame,
            // so it relies on new entities coming last in GeneratedAIEntities.
            for (int i = 0; i < 600 && (spawned.Count < 9 || !center.IsAllNPCsGenerated); i++)
            {
                Frames(1);
                // The countdown's end spawns the player's mech, whose first tip pauses the game.
                if (Time.timeScale == 0)
                    BattleTip.Instance.CloseTip();
                foreach (GameObject ai in center.GeneratedAIEntities.Values.Skip(spawned.Count))
                    spawned.Add((ai.GetComponent<Targetable>().Team, Time.time));
            }
            // Nine AI fill the ten places of two five-member teams, less the player's one: four on
            // team 0 and five on team 1.
            Assert.Equal(9, spawned.Count);
            foreach (int team in new[] { 0, 1 })
            {
                float[] times = spawned.Where(s => s.team == team).Select(s => s.time).ToArray();
                // Each spawn is seen in the frame after it, so a gap may look a frame shorter or longer.
                for (int i = 1; i < times.Length; i++)
                    Assert.InRange(times[i] - times[i - 1], 1f - Commands.FrameTime - 0.001f, 3f + Commands.FrameTime + 0.001f);
            }
            // Once all the AI are spawned, the room carries IsGeneratedAllNPCs set to 1.
            Assert.Equal(1, PhotonNetwork.room.CustomProperties["IsGeneratedAllNPCs"]);
            // Team 0's AI take spawn points 1 to 4 (the player holds 0) with pool indices 0 to 3.
            Assert.Equal(new[] { 1, 2, 3, 4 }, center.AIPilots.Values.Where(p => p.TeamSetup.Team == 0).Select(p => p.TeamSetup.SpawnPointIndex).OrderBy(i => i));
            // npc-07 is the fourth id in team 0's pool (npc-01, 03, 05, 07, 09), so pool index 3
            // went to spawn point 4.
            Assert.Equal("npc-07", AIAt(0, 4).GetComponent<MechInfo>().PilotId);
            Transform point = MechSpawnControl.Instance.GetSpawnPoint(1, 3);
            // The AI stands exactly at its spawn point's position and rotation, compared with ==.
            Assert.True(AIAt(1, 3).transform.position == point.position && AIAt(1, 3).transform.rotation == point.rotation);

            // A pool index out of range, the player's place and a repeated call add no one.
            center.photonView.RPC("GenerateAI", PhotonTargets.AllBuffered, 1, 5, 4);
            center.GenerateAI(0, 4, 0);
            center.GenerateAI(1, 0, 0);
            Frames(2);
            // The counts stay at nine AI pilots and ten entries in PlayerMechs, which are the
            // player plus the nine AI.
            Assert.Equal(9, center.AIPilots.Count);
            Assert.Equal(10, MatchmakingControl.Instance.PlayerMechs.Count);

            GameObject removed = AIAt(1, 2);
            string removedPilot = removed.GetComponent<MechInfo>().PilotId;
            // Removing team 1's AI at point 2 destroys its object within a frame and drops it from
            // the spawned entities. It also leaves team 1 with four mechs and takes its pilot out
            // of PlayerMechs.
            center.ForceRemoveAIEntity(1, 2);
            Frames(1);
            Assert.True(removed == null);
            Assert.Equal(8, center.GeneratedAIEntities.Count);
            Assert.Equal(4, ExobotBattleControl.Instance.TeamCtrl.TeamMechs[1].Length);
            Assert.False(MatchmakingControl.Instance.PlayerMechs.ContainsKey(removedPilot));
            // A second removal passes over the pilot removed before.
            GameObject last = AIAt(1, 4);
            center.ForceRemoveAIEntity(1, 4);
            Frames(1);
            Assert.True(last == null);

            // Only the master runs the AI.
            GameObject bot = AIAt(0, 1);
            // On the master, both the behavior tree and ExtraAIControl run. EnableAI(false) turns
            // off the nav agent and ExtraAIControl, and OnMasterClientSwitched with the local
            // player as master turns the agent back on.
            Assert.True(bot.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().enabled && bot.GetComponent<ExtraAIControl>().enabled);
            center.EnableAI(false);
            Assert.False(bot.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled || bot.GetComponent<ExtraAIControl>().enabled);
            center.OnMasterClientSwitched(PhotonNetwork.player);
            Assert.True(bot.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TheAIsCountAsAllGeneratedOnlyOnceBothTeamsAreFilled()
        {
            // Four other players on team 1 leave it one free place, team 0 four.
            Search();
            // The other pilots go straight into the matchmaking team at team 1's points 0 to 3
            // while the search runs, before the battle is entered.
            for (int i = 0; i < 4; i++)
                TeamControl.AddToTeam(ref MatchmakingControl.Instance.Team, new Pilot { PilotId = "other-" + i }, 1, i);
            // The ?. is there because AIControlCenter.Instance may still be null while the search
            // and scene load run; 900 frames are allowed.
            for (int i = 0; i < 900 && !(AIControlCenter.Instance?.IsAllNPCsGenerated ?? false); i++)
                Frames(1);
            // Four AI for team 0 and one for team 1 make five.
            Assert.Equal(5, AIControlCenter.Instance.AIPilots.Count);
        }

        [Fact]
        public void ThePlayerPicksASurvivingMechWhichSpawnsAtItsPointWithTheCameraFollowing()
        {
            EnterBattle();
            MechSelectionControl selection = MechSelectionControl.Instance;
            // The first countdown fill image on the selection panel, read by field name.
            var fill = Field<Image[]>(selection, "countDownSliders")[0];
            Assert.True(Commands.Find("Mech Selection/Canvas/Panel").activeSelf);
            Assert.Equal("Titan", Commands.Find("Mech Selection/Canvas/Panel/Mech 1/Name").GetComponent<Text>().text);
            // Only two mech buttons show, one for each of the player's two mechs, so the third
            // (index 2) is hidden.
            Assert.False(Commands.Find("Mech Selection/Canvas/Panel/Mech 2").activeSelf);
            Assert.False(Commands.Find("Joystick UI/Canvas/Ultimate Joystick Movement/Joystick").activeSelf);
            EngineHost.Run(5, Commands.FrameTime);
            Assert.InRange(fill.fillAmount, 0.48f, 0.52f);

            Commands.Click(Commands.Find("Mech Selection/Canvas/Panel/Mech 0"));
            GameObject mech = MechSpawnControl.Instance.CurrentPlayerMech;
            Transform camera = Camera.main.transform;
            Vector3 before = camera.position;
            // The mech object exists at once but gets its definition only later, and the camera
            // stays where it was for the first frame.
            Assert.Null(mech.GetComponent<MechInfo>().Definition);
            Frames(1);
            Assert.True(camera.position == before);
            Frames(7);
            Assert.NotNull(mech.GetComponent<MechInfo>().Definition);
            // After seven more frames the mech stands at its spawn point and the camera follows at
            // (0, 12, -30) from it: (-40, 0, -450) plus that offset gives (-40, 12, -480).
            Assert.True(mech.transform.position == new Vector3(-40, 0, -450));
            Assert.True(Vector3.Distance(camera.position, new Vector3(-40, 12, -480)) < 0.01f);
            Assert.True(Commands.Find("Main UI/Canvas/LowerRightButtons/FireAllButton").activeSelf);
            Assert.False(Commands.Find("Mech Selection/Canvas/Panel").activeSelf);

            // The tips not yet watched show 3 s and 15 s after the spawn, pausing the game.
            EngineHost.Run(3, Commands.FrameTime);
            Assert.True(Commands.Find("Battle Tip/Canvas/HowToPlay").activeSelf);
            Assert.Equal(0, Time.timeScale);
            Commands.Click(Commands.Find("Battle Tip/Canvas/HowToPlay/Close"));
            EngineHost.Run(11.8f, Commands.FrameTime);
            Assert.False(Commands.Find("Battle Tip/Canvas/BattleGoal").activeSelf);
            EngineHost.Run(0.4f, Commands.FrameTime);
            Assert.True(Commands.Find("Battle Tip/Canvas/BattleGoal").activeSelf);
            Commands.Click(Commands.Find("Battle Tip/Canvas/BattleGoal/Close"));

            // A destroyed mech is greyed and off; the countdown's end picks the first surviving one.
            MatchmakingControl.Instance.PlayerMechs[Pilot][0].IsDestroyed = true;
            selection.OpenPanel(2);
            Frames(1);
            Assert.False(Commands.Find("Mech Selection/Canvas/Panel/Mech 0").GetComponent<Button>().interactable);
            Assert.Equal(Color.gray, Commands.Find("Mech Selection/Canvas/Panel/Mech 0/Name").GetComponent<Text>().color);
            EngineHost.Run(2.5f, Commands.FrameTime);
            Assert.NotSame(mech, MechSpawnControl.Instance.CurrentPlayerMech);
            Assert.Equal(1, MechSpawnControl.Instance.CurrentPlayerMech.GetComponent<MechInfo>().OperatingVehicleIndex);
            // 16 s after the new spawn covers both tip times, yet the time scale stays 1, so tips
            // already closed do not show again.
            EngineHost.Run(16, Commands.FrameTime);
            Assert.Equal(1, Time.timeScale);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void EveryPartIsClonedGivenAStatusAndMountedAndTheGunsArmourAndSkillsAreSetUp()
        {
            GameObject mech = SpawnPlayer(0);
            MechInfo info = mech.GetComponent<MechInfo>();
            PlayerMech data = MatchmakingControl.Instance.PlayerMechs[Pilot][0];
            List<EquippableAttachment> parts = data.EquippedAttachments.Values.SelectMany(p => p).ToList();
            // MechStatus holds the body's status at index 0, then one status per equipped part in
            // the order of the flattened attachments, hence one more than the parts.
            Assert.Equal(parts.Count + 1, info.MechStatus.Length);
            Assert.IsType<SpaceEntityStatus>(info.MechStatus[0]);
            for (int i = 0; i < parts.Count; i++)
            {
                // Each part's status sits on that part's prefab object, carries its index and
                // owner and team 0, and starts with its armour's final value, cast to int, as hit
                // points.
                Status status = info.MechStatus[i + 1];
                Assert.Same(parts[i].Prefab, status.gameObject);
                Assert.Equal((i + 1, mech), (status.Index, status.Owner));
                Assert.Equal(0, status.GetComponent<Targetable>().Team);
                Assert.Same(parts[i], status.GetComponent<AttachmentHitPointPresenter>().Paramters.Attachment);
                Assert.Equal((int)parts[i].EnhancedProperty.MaxArmor.FinalValue, status.HitPoint.Value);
                Assert.True(status.HitPoint.Value > 0 && status.transform.IsChildOf(mech.transform));
            }
            // The left side is mirrored on the grid's width (3 cells of 2): the rifle at cell 0 sits at x 6, the mod at cell 1 at x 4.
            Transform rifle = parts[0].Prefab.transform, mod = parts[1].Prefab.transform;
            Assert.Equal("Right", rifle.parent.name);
            Assert.True(rifle.localPosition == new Vector3(6, 0, 0) && mod.localPosition == new Vector3(4, 0, 0));
            // The player's own parts get a HUD in translucent green.
            Assert.Equal(new Color(0f, 1f, 0f, 0.75f), rifle.Find("HUD").GetComponent<Renderer>().material.color);

            // The guns by side, set up for their mech; the mod next to the rifle adds 10 % power.
            var guns = Field<Dictionary<EquipSide, IMechGun[]>>(info.GetComponentInChildren<ExobotGunControl>(), "guns");
            // There is one gun on each of left and right and none at the front. The left gun is
            // the rifle, with 30 rounds, range 300 and the mech as owner.
            Assert.Equal((1, 1, 0), (guns[EquipSide.Left].Length, guns[EquipSide.Right].Length, guns[EquipSide.Front].Length));
            var gun = Assert.IsType<Rifle>(guns[EquipSide.Left][0]);
            Assert.Equal((30, 300f, mech.transform), (gun.CurrentAmmo, gun.Range, gun.Owner));
            // The rifle's damage is its spec damage times 1.1, compared to three decimal places.
            Assert.Equal(((WeaponAttachment)parts[0]).Spec.Damage.Value * 1.1f, parts[0].EnhancedProperty.Damage.FinalValue, 3);
            // The weapon panel lists one status handler per gun, the rifle before the shotgun.
            Assert.Equal(new[] { "Rifle01", "Shotgun01" }, Commands.Find("Main UI/Canvas/Weapons").GetComponentsInChildren<WeaponStatusHandler>().Select(w => w.name));

            // The plating makes the armour shield; the rifle's, mod's and shotgun's armour go to the vehicle.
            var body = (SpaceEntityStatus)info.MechStatus[0];
            // parts[3], the plating, is the only armour part, and it gives a shield of 150 out of
            // 150.
            Assert.Equal((150, 150), (body.ArmorShieldMaxHitPoints, body.ArmorShieldHitPoint.Value));
            Assert.Same(parts[3].Prefab, info.MechArmors.Single().gameObject);
            // The expected body hit points come from a fresh vehicle asset 1 set to the same level
            // with its stats recalculated, plus the int armour of parts 0 to 2; the plating's
            // armour is left out.
            MechVehicle vehicle = new Util.VehicleDataAssetCreateRequest(1).CreatedAsset;
            vehicle.Level = data.Vehicle.Level;
            vehicle.CalculateStats();
            Assert.Equal((int)(vehicle.MaxArmor.Value + new[] { 0, 1, 2 }.Sum(i => (int)parts[i].EnhancedProperty.MaxArmor.FinalValue)), body.HitPoint.Value);

            // Other pilots' parts lose their HUD; a vehicle's skill is added to its mech by script name.
            GameObject titan = AIAt(1, 0);
            // Team 1's AI at point 0 is the Titan: none of its part presenters has a HUD, and it
            // carries a ChargeSkill component.
            Assert.All(titan.GetComponentsInChildren<AttachmentHitPointPresenter>(), p => Assert.Null(p.Paramters.HUD));
            Assert.NotNull(titan.GetComponent<ChargeSkill>());
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TheSelectionPanelShowsTheSnapshotTheLobbyTook()
        {
            EnterBattle();
            // The lobby took its mech's (the first's) snapshot with the camera kept from the login scene, at its offset from
            // the model (at the origin); the selection shows it.
            MechSnapshotControl snapshots = MechSnapshotControl.Instance;
            // The snapshot camera is found even when inactive, through the true argument. The
            // selection's first mech image must be a render texture that this camera drew from (0,
            // 6, 14) while parented to the snapshot control.
            Camera camera = snapshots.GetComponentInChildren<Camera>(true);
            var texture = (RenderTexture)Commands.Find("Mech Selection/Canvas/Panel/Mech 0").GetComponent<RawImage>().texture;
            Assert.Same(camera, texture.renderedBy);
            Assert.True(texture.renderedFrom == new Vector3(0, 6, 14));
            Assert.Same(snapshots.transform, camera.transform.parent);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void LeavingTheAppCancelsTheSearch()
        {
            Search();
            // While searching, the lobby's battle button is off. The pause command, run with its
            // output discarded, must leave the room and turn the button back on.
            var battle = Commands.Find("Canvas/Lobby/Battle").GetComponent<Button>();
            Assert.False(battle.interactable);
            new Commands(System.IO.TextWriter.Null).Execute("pause");
            Assert.False(PhotonNetwork.inRoom);
            Assert.True(battle.interactable);
        }
    }
}
