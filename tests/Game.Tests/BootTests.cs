/*
 * Drives the game through its login boot and checks what the boot leaves behind: the loaded data,
 * the attachment and vehicle pools, the signed-in player's profile, the tutorial state and the
 * asset requests. Boot is the shared entry point. It loads the login scene, steps frames until
 * GameMain reports its data ready, and records each change of the loading message so a test can
 * compare the whole sequence. LobbyTests and SettingsTests build on Boot, so its frame limit and
 * returned list matter beyond this file. A test can reshape the server answers with Answers before
 * booting.
 */
using System.Collections.Generic;
using System.Linq;
using DraraVan;
using Example;
using GameSparks.Core;
using Mech.Data;
using Newtonsoft.Json.Linq;
using TurboSquad;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Xunit;

namespace Game.Tests
{
    public class BootTests : GameTest
    {
        /// <summary>Loads the login scene and plays frames until the data is ready; returns the loading messages shown.</summary>
        internal static List<string> Boot()
        {
            EngineHost.LoadScene(Scenes.Login);
            Text message = GameObject.FindWithTag("LoadingMessage").GetComponent<Text>();
            // The message shown on load is recorded before any frame runs, so the returned list is
            // never empty.
            var shown = new List<string> { message.text };
            // The loop gives up after 100 frames even if the data never becomes ready. A stuck
            // boot then returns with IsDataReady still false, and callers that care must check it
            // themselves.
            for (int i = 0; i < 100 && !GameMain.Instance.IsDataReady; i++)
            {
                EngineHost.Step(Commands.FrameTime);
                // Only changes are appended, so a message held over many frames appears once. A
                // message that came back after another would appear twice.
                if (shown.Last() != message.text) shown.Add(message.text);
            }
            return shown;
        }

        [Fact]
        public void BootLoadsTheStaleDataFillsThePoolsAndSignsIn()
        {
            // The log list is taken before booting so it gathers what the sign-in writes during
            // Boot.
            List<string> logs = Logs();
            Assert.Equal(new[] { "CHECK FOR UPDATES...", "LOADING DATA..." }, Boot());
            GameMain main = GameMain.Instance;
            Assert.True(main.IsDataReady);
            // The requirement IDs must come in this order; index 3, used next, is the fourth
            // entry, 10401.
            Assert.Equal(new[] { 10101, 10202, 10301, 10401, 20101, 20201, 30101, 30201 }, main.CraftRequirements.Select(r => r.ID));
            Assert.Equal(new[] { 40001, 40002 }, main.CraftRequirements[3].RequirementItmes.Select(r => r.ID));
            Assert.Equal(11, AttachmentPool.Instance.Pool.Count);
            // Pooled attachments start inactive.
            Assert.All(AttachmentPool.Instance.Pool.Values, t => Assert.False(t.activeSelf));
            Assert.Equal(new[] { "Rrex", "Titan", "Viper" }, VehiclePool.Instance.Pool.Keys);
            Assert.Contains("userID:pilot-0001", logs);
            Assert.Contains("Device Authenticated...", logs);

            // The player's profile: parts with their levels, items, and the two vehicles with their fitted parts.
            Player player = main.Player;
            Assert.Equal(3, player.Level);
            Assert.Equal(1500, player.Metal);
            Assert.Equal(2, player.GetAttachment(1).Level);
            Assert.IsType<WeaponAttachment>(player.GetAttachment(1));
            Assert.True(player.IsEnoughItem(40001, 10));
            // Ten of item 40001 pass and eleven fail, so IsEnoughItem accepts a count equal to
            // what is held.
            Assert.False(player.IsEnoughItem(40001, 11));
            Assert.IsType<Crate>(player.Items.Single(i => i.ID == 41001));
            PlayerMech rrex = player.Mechs[501];
            Assert.Equal(new[] { 1, 5 }, rrex.EquippedAttachments[EquipSide.Left].Select(p => p.PlayerPartId));
            // Part 5 is fitted on Rrex's left side at grid cell (1, 0).
            Assert.Equal(new GridAxis(1, 0), player.GetAttachment(5).EquippedGrid);
            // Part 7 is owned but not fitted, so its side is None.
            Assert.Equal(EquipSide.None, player.GetAttachment(7).EquippedSide);

            // A second load finds the data up to date and keeps the first GameMain, whose copy destroys itself.
            Boot();
            // This load finds the data current and returns only the message shown when the scene
            // loads.
            Assert.Equal(new[] { "CHECK FOR UPDATES..." }, Boot());
            // One more frame lets the duplicate GameMain destroy itself before the scene is
            // searched.
            EngineHost.Step(Commands.FrameTime);
            Assert.Same(main, GameMain.Instance);
            Assert.Single(EngineHost.AllSceneObjects(), go => go.GetComponent<GameMain>() != null);
            // The failure message lists every engine error logged during the test.
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        [Fact]
        public void SignInOpensTheLobbyWithThePlayersVehicle()
        {
            Boot();
            // One frame after boot, the game moves on to the lobby scene.
            EngineHost.Step(Commands.FrameTime);
            Assert.Equal(Scenes.Lobby, EngineHost.ActiveScene.name);
            Assert.NotNull(LobbyTests.At("LobbyMechPreview/MechRoot/Rrex(Clone)"));
        }

        [Fact]
        public void SignInLogsAnErrorAnswer()
        {
            // All answers are cleared and only device authentication answers, with an error, so
            // the boot runs against a failed sign-in.
            Answers(a =>
            {
                a.RemoveAll();
                a["DeviceAuthenticationRequest"] = JObject.Parse("{ \"error\": { \"DETAILS\": \"UNKNOWN_DEVICE\" } }");
            });
            List<string> logs = Logs();
            Boot();
            Assert.Contains("Error Authenticating Device...", logs);
            Assert.DoesNotContain("Device Authenticated...", logs);
            // Player data is still requested after the failed authentication, as the last request
            // sent shows.
            Assert.Equal("GET_PLAYER_DATA", GSServer.Sent.Last().Key);
            Assert.False(GameMain.Instance.IsAlreadyLogin);
            EngineHost.Step(Commands.FrameTime);
            // Without a sign-in, the next frame leaves the game on the login scene.
            Assert.Equal(Scenes.Login, EngineHost.ActiveScene.name);
        }

        [Fact]
        public void TutorialStateAndAssetRequests()
        {
            Boot();

            Tutorial tutorial = GameMain.Instance.Player.Tutorial;
            // The booted player is in the Craft chapter at step 2, and the TokenChest entry has no
            // chapter set.
            Assert.Equal("Craft", tutorial.GetCurrentChapter());
            Assert.True(tutorial.HaveTutorial(TutorialChapter.Craft));
            Assert.False(tutorial.HaveTutorial(TutorialChapter.SetupVehicle));
            Assert.False(tutorial.CompletedTutorial());
            Assert.Equal(2, tutorial.GetTutorialData("Craft").Level);
            Assert.Null(tutorial.GetTutorialData("TokenChest").TutorialChapter);
            GameMain.Instance.Player.Level = 1;
            // At player level 1 no chapter is current, so the chapter name is an empty string.
            Assert.Equal("", tutorial.GetCurrentChapter());
            // An empty list of tutorial data counts as every chapter completed; Lobby relies on
            // this to skip the tutorial.
            tutorial.SetupTutorial(new TutorialData[0]);
            Assert.True(tutorial.CompletedTutorial());

            // Prefabs come at once or a frame later; data requests give a new object each time, null for an unknown id.
            Assert.Same(EngineHost.GetAsset<GameObject>("attachments/Rifle01"), new EquippableAttachmentAssetCreateRequest("Rifle01", false).CreatedAsset);
            // A vehicle request has no asset until a frame has been played.
            var later = new VehicleAssetCreateRequest("Titan");
            Assert.Null(later.CreatedAsset);
            EngineHost.Step(Commands.FrameTime);
            Assert.Equal("Titan", later.CreatedAsset.name);
            MechVehicle first = new VehicleDataAssetCreateRequest(2).CreatedAsset;
            // Each data request builds a new MechVehicle, so changing one leaves another
            // untouched.
            Assert.NotSame(first, new VehicleDataAssetCreateRequest(2).CreatedAsset);
            Assert.Equal(1500f, first.MaxArmor.Value);
            Assert.Null(new VehicleDataAssetCreateRequest(99).CreatedAsset);
            Assert.Null(new CraftRecipeDataAssetCreateRequest(99, false).CreatedAsset);
        }
    }
}
