/*
 * Tests the lobby after sign-in: the readiness gates for the splash and news, Escape handling,
 * screen switching, icon lookups, tutorial prompts, the connect-loading overlay and its timeout,
 * the reward, upgrade, level-up and league-up modals, and the league table. Lobby boots through
 * BootTests.Boot, can clear the tutorial, and plays one frame. The helpers At, Text, Sprite, Shown
 * and Texts read the scene by slash-separated paths, and SettingsTests reuses them. Tests steer
 * time with Frames and EngineHost.Run, and they read server traffic through GSServer.Sent, whose
 * last entry holds the latest request key.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using GameSparks.Core;
using TurboSquad;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LobbyTests : GameTest
    {
        /// <summary>Signs in (with the tutorial done unless asked) and plays the lobby's first frame.</summary>
        internal static UIController Lobby(bool tutorialDone = true)
        {
            BootTests.Boot();
            // Empty tutorial data marks every chapter done, so no tutorial controller takes over
            // the lobby; pass false to keep the booted player's tutorial.
            if (tutorialDone) GameMain.Instance.Player.Tutorial.SetupTutorial(new TutorialData[0]);
            Frames(1);
            return UIController.Instance;
        }

        internal static GameObject At(string path) => Commands.Find(path);
        internal static string Text(string path) => At(path).GetComponent<Text>().text;
        /// <summary>
        /// Gives null when the Image has no sprite, instead of throwing.
        /// </summary>
        static string Sprite(string path) => At(path).GetComponent<Image>().sprite?.name;
        /// <summary>
        /// True only for PanelState.Show; panels in any other state count as not shown.
        /// </summary>
        internal static bool Shown(string panel) => uGUIManager.instance.FindPanelInst(panel).panelState == PanelState.Show;

        internal static void Escape()
        {
            EngineHost.PressKey(KeyCode.Escape);
            // A frame is played so the key press has been handled before the caller checks the
            // panels.
            Frames(1);
        }

        /// <summary>
        /// Amount defaults to 1 and part id to 0, which fits rewards that are not parts.
        /// </summary>
        static RewardData Reward(int id, int amount = 1, int partId = 0) => new RewardData { Id = id, Amount = amount, PartId = partId };

        /// <summary>The texts of the active objects under a path, in order.</summary>
        internal static string[] Texts(string path) =>
            At(path).GetComponentsInChildren<Text>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.text).ToArray();

        [Fact]
        public void TheControllerWaitsForBothReadiesHandlesEscapeAndFindsIcons()
        {
            // Booting and then loading the lobby directly keeps the booted player's tutorial,
            // unlike Lobby().
            BootTests.Boot();
            EngineHost.LoadScene(Scenes.Lobby);
            GameObject splash = At("Canvas/Splash");
            // The craft list is ready before the lobby mech: the splash stays; the news waits for the tutorial.
            UIController.Instance.CraftReady();
            Assert.True(splash.activeSelf);
            // The lobby mech becomes ready during this frame, which hides the splash.
            Frames(1);
            Assert.False(splash.activeSelf);
            Assert.False(Shown("News"));
            Assert.False(GameMain.Instance.IsShowNews);
            Assert.NotNull(TutorialController.Instance);
            // MechRoot has exactly one direct child, so the preview holds a single vehicle and not
            // stacked copies.
            Assert.Equal(new[] { "Rrex(Clone)" }, At("LobbyMechPreview/MechRoot").GetComponentsInChildren<Transform>().Where(t => t.parent.name == "MechRoot").Select(t => t.name));
            // While the tutorial runs, Escape closes nothing.
            UIController.Instance.ModalView.ShowModal("hello", null);
            Escape();
            Assert.True(Shown("Modal"));

            // With the tutorial done, the news opens once the crafting screen (its Start) and the lobby mech are ready.
            GameMain.Instance.IsShowNews = true;
            // Lobby boots again with the tutorial done, and the news panel opens because
            // IsShowNews was set.
            UIController ui = Lobby();
            Assert.False(At("Canvas/Splash").activeSelf);
            Assert.True(Shown("News"));
            ui.ModalView.ShowModal("hello", null);
            // With every chapter done, no tutorial controller exists.
            Assert.Null(TutorialController.Instance);

            // Escape waits while a panel moves or the overlay loads; then it closes the top modal, then the next.
            uGUIManager.instance.atleastonepanelismoving = true;
            Escape();
            uGUIManager.instance.atleastonepanelismoving = false;
            // The panel flag is cleared, but an open loading request still keeps Escape waiting.
            ConnectLoadingScreen.Instance.LoadingRequest();
            Escape();
            Assert.True(Shown("Modal") && Shown("News"));
            ConnectLoadingScreen.Instance.LoadingCompleted();
            Escape();
            Assert.False(Shown("Modal"));
            Assert.True(Shown("News"));
            Escape();
            Assert.False(Shown("News"));
            // Running the readiness check again does not reopen the news once it has been closed.
            ui.CheckAllReady();
            Assert.False(Shown("News"));

            // OpenScreen closes the lobby first; Escape in the hangar goes back to the lobby.
            ui.OpenScreen(ui.HangarScreen);
            // The hangar opens only after the lobby canvas has been hidden.
            Assert.False(At("Canvas/Lobby").activeSelf);
            Assert.True(Shown("PartsLayout") && Shown("Inventory") && ui.TopBarController.GunCapControl.gameObject.activeSelf);
            Assert.Equal(6, At("Canvas/Hangar/PartsLayout/Grids/Front/Cells").transform.childCount);
            Escape();
            Assert.True(At("Canvas/Lobby").activeSelf);
            Assert.False(Shown("PartsLayout") || ui.TopBarController.GunCapControl.gameObject.activeSelf);

            // Icons: a fallback with a warning, none for an unknown currency; five leagues share an icon.
            List<string> warnings = Logs(LogType.Warning);
            // A known name maps to Icon_ plus the name; the unknown Laser falls back to
            // Icon_1x1Rifle and logs a warning.
            Assert.Equal("Icon_Rifle01", ui.GetEquipmentSprite("Rifle01").name);
            Assert.Equal("Icon_1x1Rifle", ui.GetEquipmentSprite("Laser").name);
            // The unknown material id 49999 falls back to Mat_40001 and logs a warning.
            Assert.Equal("Mat_40001", ui.GetMaterialsIcon("49999").name);
            Assert.Null(ui.GetCurrencyIcon(9));
            // Leagues 1 and 5 share League1, 6 gives League2 and 11 gives League3. League 16 falls
            // in a fourth group with no icon, so it falls back to League1 and logs the "Invalid
            // League: 4" warning checked next.
            Assert.Equal(new[] { "League1", "League1", "League2", "League3", "League1" }, new[] { 1, 5, 6, 11, 16 }.Select(l => ui.GetLeagueIcon(l).name));
            // Warnings arrive in call order; the unknown currency 9 returns null without any
            // warning.
            Assert.Equal(new[] { "Invalid Icon Name: Laser", "Invalid Item Id: 49999", "Invalid League: 4" }, warnings);

            // At most one preview root shows.
            ui.Enable3DRoot(UIController.Mech3DRootEnum.Hangar);
            Assert.Equal(UIController.Mech3DRootEnum.Hangar, ui.CurrentEnableRoot());
            // Enabling the hangar root hides the lobby's preview root.
            Assert.False(At("LobbyMechPreview/MechRoot").activeSelf);
            ui.Enable3DRoot(UIController.Mech3DRootEnum.None);
            Assert.Equal(UIController.Mech3DRootEnum.None, ui.CurrentEnableRoot());
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        [Fact]
        public void TheTutorialFollowsThePromptedControlsAndTheTokenChestBranch()
        {
            UIController ui = Lobby();
            // AcquiredViewCloseBtn is step 1 of the Craft chapter; -1 means the control is not a
            // step of the chapter asked about.
            Assert.Equal(1, ui.GetTutorialStep(TutorialChapter.Craft, "AcquiredViewCloseBtn"));
            Assert.Equal(-1, ui.GetTutorialStep(TutorialChapter.TokenChest, "AcquiredViewCloseBtn"));
            // With the tutorial done, the trigger creates no controller.
            ui.CallTutorialTrigger(true);
            Assert.Null(TutorialController.Instance);

            // Step 10 of the token chest chapter, in the lobby, becomes the token store's two buttons.
            Scenes.Set(ui.TutorialTrigger, "chapters", new[]
            {
                new TutorialTrigger.ChapterSteps { Chapter = TutorialChapter.TokenChest, Keywords = Enumerable.Range(0, 11).Select(i => "Step" + i).ToArray() }
            });
            GameMain.Instance.Player.Tutorial.SetupTutorial(new[] { new TutorialData(1, "TokenChest", 10) });
            // The two store buttons get distinct positions, so the prompt's position shows which
            // button it points at.
            At("Canvas/Lobby/TokenStore").transform.position = new Vector3(1, 1, 0);
            At("Canvas/Lobby/TokenStoreEquip").transform.position = new Vector3(5, 5, 0);
            // Passing false creates no controller; passing true starts one on the current step.
            ui.CallTutorialTrigger(false);
            Assert.Null(TutorialController.Instance);
            ui.CallTutorialTrigger(true);
            TutorialController controller = TutorialController.Instance;
            Transform prompt = At("Canvas/Tutorial(Clone)/Prompt").transform;
            Assert.Equal(new Vector3(1, 1, 0), prompt.position);
            // Pressing a control other than the prompted one leaves the prompt where it is.
            controller.CallNext(At("Canvas/Lobby/Battle"));
            Assert.Equal(new Vector3(1, 1, 0), prompt.position);
            // Pressing the first store button moves the prompt on to the second.
            controller.CallNext(At("Canvas/Lobby/TokenStore"));
            Assert.Equal(new Vector3(5, 5, 0), prompt.position);
            // The last press ends the chapter, removes the controller, sends TUTORIAL_PROGRESS and
            // leaves every chapter completed.
            controller.CallNext(At("Canvas/Lobby/TokenStoreEquip"));
            Assert.Null(TutorialController.Instance);
            Assert.Equal("TUTORIAL_PROGRESS", GSServer.Sent.Last().Key);
            Assert.True(GameMain.Instance.Player.Tutorial.CompletedTutorial());
        }

        [Fact]
        public void TheConnectLoadingOverlayCountsShowsItsIconLateAndTimesOut()
        {
            Lobby();
            ConnectLoadingScreen loading = ConnectLoadingScreen.Instance;
            GameObject bg = At("Canvas/ConnectLoading/AlphaBg"), icon = At("Canvas/ConnectLoading/LoadingIcon");
            loading.LoadingRequest();
            // Two requests raise the count to two.
            loading.LoadingRequest();
            Assert.True(bg.activeSelf && loading.IsLoading);
            Frames(5);
            // The loading icon stays hidden for five frames and shows by the seventh, so short
            // requests only dim the screen.
            Assert.False(icon.activeSelf);
            Frames(2);
            Assert.True(icon.activeSelf);
            loading.LoadingCompleted();
            // One completion leaves one request open, so the background stays up.
            Assert.True(bg.activeSelf);
            loading.LoadingCompleted();
            // The extra completion leaves the count at zero, not below it.
            loading.LoadingCompleted();
            Assert.False(bg.activeSelf || icon.activeSelf || loading.IsLoading);
            // Reads the private request counter directly.
            Assert.Equal(0, Field<int>(loading, "loadingCount"));
        }

        [Fact]
        public void TheOverlayIsUpWhileARequestIsOutAndATimeoutSignsInAgain()
        {
            Answers(a =>
            {
                // The level-up reward answers after a delay of 1 and the league-up reward after
                // 60, which matches the Run calls below: the first answer arrives, and the second
                // outlasts the timeout.
                a["LEVEL_UP_REWARD"]["delay"] = 1;
                a["LEAGUE_UP_REWARD"]["delay"] = 60;
            });
            UIController ui = Lobby();
            GameObject bg = At("Canvas/ConnectLoading/AlphaBg");
            ui.PlayerLevelUpModalView.ShowLevelUp(4);
            Frames(1);
            // After one frame the reward request is out, and the overlay is up.
            Assert.True(bg.activeSelf && ConnectLoadingScreen.Instance.IsLoading);
            // Escape is ignored while the overlay loads, so the level-up stays open.
            Escape();
            Assert.True(Shown("PlayerLevelUp"));
            // One second of frames brings the answer, which hides the overlay and fills in the 500
            // metal.
            EngineHost.Run(1f, Commands.FrameTime);
            Assert.False(bg.activeSelf || ConnectLoadingScreen.Instance.IsLoading);
            Assert.Equal("500", Text("Canvas/PlayerLevelUpLayer/PlayerLevelUp/Metal"));

            // 15 s without an answer: the timeout modal, the count cleared; its confirm signs in again and opens the lobby.
            GameMain.Instance.Player.League = 5;
            GameMain.Instance.Player.CheckLeagueUp();
            // At 14.9 s no timeout has fired; the next 0.2 s crosses the 15 s mark.
            EngineHost.Run(14.9f, Commands.FrameTime);
            Assert.False(Shown("Modal"));
            EngineHost.Run(0.2f, Commands.FrameTime);
            Assert.Equal("timeout", Text("Canvas/ModalLayer/Modal/Message"));
            // The timeout clears the request count, so the overlay drops even though no answer
            // came.
            Assert.False(bg.activeSelf || ConnectLoadingScreen.Instance.IsLoading);
            // Confirming the timeout returns to login, and five frames later the sign-in has
            // reopened the lobby.
            Commands.Click(At("Canvas/ModalLayer/Modal/Confirm"));
            Assert.Equal(Scenes.Login, EngineHost.ActiveScene.name);
            Frames(5);
            Assert.Equal(Scenes.Lobby, EngineHost.ActiveScene.name);
        }

        [Fact]
        public void TheRewardPopUpStepsShowsOneRewardOrTheList()
        {
            UIController ui = Lobby();
            const string window = "Canvas/ItemAcquiredLayer/ItemAcquired/Window/";
            ItemAcquiredView view = ui.ItemAcquiredView;
            // Lists which of the three buttons are active, always in Next, Skip, Close order.
            string[] Buttons() => new[] { "Next", "Skip", "Close" }.Where(b => At(window + b).activeSelf).ToArray();

            // Three rewards are stepped through one at a time: a resource, a part, then an item.
            view.ShowChestRewards(new[] { Reward(1, 200), Reward(10101, partId: 1), Reward(41001) });
            Frames(1);
            Assert.Equal(new[] { "Metal", "x 200" }, Texts(window + "ResourceDetail"));
            Assert.Equal("currency_1", Sprite(window + "ResourceDetail/Icon"));
            // Next and Skip show while more rewards follow.
            Assert.Equal(new[] { "Next", "Skip" }, Buttons());
            Commands.Click(At(window + "Next"));
            Assert.False(At(window + "ResourceDetail").activeSelf);
            Assert.Equal(new[] { "Rifle", "Icon_Rifle01", "GridStyle_111" }, new[] { Text(window + "PartDetail/Name"), Sprite(window + "PartDetail/Icon"), Sprite(window + "PartDetail/Grid") });
            Assert.Equal(new[] { "ARMOR", "48", "POWER", "92", "RELOAD", "2s", "FIRE RATE", "300 rpm", "AMMO", "30", "RANGE", "300" },
                Texts(window + "PartDetail/Stats").Where(t => t != ""));
            Commands.Click(At(window + "Next"));
            Assert.Equal(new[] { "Supply Crate", "x 1" }, Texts(window + "ResourceDetail"));
            // The crate shows a blueprint overlay with the rifle icon beside its own icon.
            Assert.Equal(new[] { "Mat_blueprint", "Icon_1x1Rifle" }, new[] { Sprite(window + "ResourceDetail/Icon"), Sprite(window + "ResourceDetail/Blueprint") });
            Commands.Click(At(window + "Next"));
            // Next on the last reward opens the list view, which is given half a second to fill.
            EngineHost.Run(0.5f, Commands.FrameTime);
            Assert.Equal("ITEM ACQUIRED!!", Text(window + "Title"));
            Assert.Equal(new[] { "Close" }, Buttons());
            // The list keeps reward order; a part row's amount text is empty.
            Assert.Equal(new[] { "Metal", "x 200", "Rifle", "", "Supply Crate", "x 1" }, Texts(window + "RewardList"));
            Assert.Equal(new[] { "currency_1", "Icon_Rifle01", "Mat_blueprint" },
                At(window + "RewardList").GetComponentsInChildren<AcquireItem>().Select(r => r.transform.Find("icon").GetComponent<Image>().sprite.name));
            Escape();
            Assert.False(Shown("ItemAcquired"));

            // One armour part: its detail (rarity colour, rarity and armour rows, the mod row) with only the close button.
            view.ShowRewards(new[] { Reward(20201, partId: 10) });
            // A rarity 1 part uses entry 0 of the enhancer rarity colours.
            Assert.Equal(Constants.RarityColor.EnhancerRarityColor[0], At(window + "PartDetail/RarityBg").GetComponent<Image>().color);
            Assert.Equal(new[] { "RARITY", "1", "ARMOR", "400", "MOD", "ARMOR <color=#ffffffff>+10%</color>" }, Texts(window + "PartDetail/Stats").Where(t => t != ""));
            Assert.Equal(new[] { "Close" }, Buttons());
            // One material; then a part the player does not own shows nothing new and does not fail.
            view.ShowRewards(new[] { Reward(40001, 5) });
            Assert.Equal(new[] { "Scrap Metal", "x 5" }, Texts(window + "ResourceDetail"));
            Assert.False(At(window + "ResourceDetail/Blueprint").activeSelf);
            // Part id 99 is not owned, so the view shows only the catalogue name, and the error
            // count at the end proves nothing failed.
            view.ShowRewards(new[] { Reward(10301, partId: 99) });
            Assert.Equal("Heavy Plating", Text(window + "PartDetail/Name"));
            // Two resource rewards again step one at a time with Next and Skip.
            view.ShowRewards(new[] { Reward(3, 5), Reward(2, 1) });
            Assert.Equal(new[] { "Token", "x 5" }, Texts(window + "ResourceDetail"));
            Assert.Equal(new[] { "Next", "Skip" }, Buttons());

            view.ShowRewardList(new[] { Reward(2, 7) });
            // ShowRewardList skips the step view; 0.2 s of frames lets the list fill.
            EngineHost.Run(0.2f, Commands.FrameTime);
            Assert.Equal(new[] { "Gems", "x 7" }, Texts(window + "RewardList"));
            Assert.Equal(new[] { "Close" }, Buttons());
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        [Fact]
        public void TheUpgradeResultListsAPartsOrAVehiclesGains()
        {
            UIController ui = Lobby();
            List<string> warnings = Logs(LogType.Warning);
            const string view = "Canvas/LevelUpLayer/LevelUp";
            // Part 1 is now at level 2; each row is a name, the new value and the gain.
            ui.LevelUpModalView.ShowModal(1, true);
            // Armour 48.88889 with +8.888889 means the part had 40 before; power 92 with +17 means
            // 75.
            Assert.Equal(new[] { "LEVEL", "2", "+1", "ARMOR", "48.88889", "+8.888889", "POWER", "92", "+17" }, Texts(view + "/Rows"));
            Assert.Equal("Icon_Rifle01", Sprite(view + "/PartIcon/Icon"));
            Assert.False(At(view + "/VehicleIcon").activeSelf);

            // Rrex at level 2 gains speed; Titan at level 1 does not, so its speed rows stay out.
            ui.LevelUpModalView.ShowModal(501, false);
            // Every third text is a row name, so this lists just the rows.
            Assert.Equal(new[] { "LEVEL", "ARMOR", "SPEED", "MAX SPEED" }, Texts(view + "/Rows").Where((t, i) => i % 3 == 0));
            Assert.Equal(new[] { "Vehicle_1", "Rrex" }, new[] { Sprite(view + "/VehicleIcon"), Text(view + "/Name") });
            ui.LevelUpModalView.ShowModal(502, false);
            // Titan at level 1 gains no armour, so its gain reads +0.
            Assert.Equal(new[] { "LEVEL", "1", "+1", "ARMOR", "1500", "+0" }, Texts(view + "/Rows"));

            // Unknown ids only warn; closing marks the login upgrade as checked.
            ui.LevelUpModalView.ShowModal(99, true);
            ui.LevelUpModalView.ShowModal(99, false);
            // Unknown ids only log warnings, one for the part lookup and one for the vehicle
            // lookup.
            Assert.Equal(new[] { "Invalid Attachment Part Id: 99", "Invalid Vehicle Part Id: 99" }, warnings);
            Frames(1);
            // A frame lets the modal settle before Escape closes it.
            Escape();
            Assert.False(Shown("LevelUp"));
            Assert.True(ui.LobbyManager.LobbyTokenAnimControl.CheckLoginUpgrade);
        }

        [Fact]
        public void ThePlayerLevelUpShowsRewardsAndUnlocksThenTheLeagueUpAndTokens()
        {
            UIController ui = Lobby();
            const string view = "Canvas/PlayerLevelUpLayer/PlayerLevelUp";
            // Tokens received earlier (2) add to the level reward's 10, giving the 12 checked
            // below.
            GameMain.Instance.LastReceivedToken = 2;
            ui.PlayerLevelUpModalView.ShowLevelUp(4);
            Frames(1);
            // Showing the level-up sends the reward request and then the vehicle shop list
            // request, in that order.
            Assert.Equal(new[] { "LEVEL_UP_REWARD", "VEHICLE_SHOP_LIST" }, GSServer.Sent.Skip(GSServer.Sent.Count - 2).Select(s => s.Key));
            Assert.Equal(new[] { "4", "500", "10" }, new[] { Text(view + "/NewLevel"), Text(view + "/Metal"), Text(view + "/Token") });
            Assert.Equal(12, GameMain.Instance.LastReceivedToken);
            // The 500 metal reward is added to the 1500 held.
            Assert.Equal(2000, GameMain.Instance.Player.Metal);
            // Only Titan unlocks at level 4 and only the sniper's recipe needs level 4; each section has its title first.
            Assert.Equal(new[] { "NEW VEHICLE", "Titan", "Charge", "4", "6", "1500", "NEW PARTS", "Sniper", "Sniper." }, Texts(view + "/Unlocks/Content"));
            Assert.True(At(view + "/UnlockText").activeSelf);

            // Closing checks the league (risen to 6 in the meantime) and plays the tokens received.
            GameMain.Instance.Player.League = 6;
            Commands.Click(At(view + "/Finish"));
            Assert.False(Shown("PlayerLevelUp"));
            Assert.True(Shown("PlayerLeagueUp"));
            Assert.Equal("Silver 1", Text("Canvas/PlayerLeagueUpLayer/PlayerLeagueUp/leagueName"));
            Assert.True(ui.LobbyManager.LobbyTokenAnimControl.CheckLoginLevel);
            // Closing plays the 12 tokens received and resets the count to 0.
            Assert.Equal("+12", Text("Canvas/Lobby/ReceivedToken"));
            Assert.Equal(0, GameMain.Instance.LastReceivedToken);
            EngineHost.Run(2f, Commands.FrameTime);
            // The received-token label hides within two seconds.
            Assert.False(At("Canvas/Lobby/ReceivedToken").activeSelf);

            // A level that unlocks nothing shows no titles or rows and hides the unlock text; then level 3 only its parts.
            ui.PlayerLevelUpModalView.ShowLevelUp(5);
            // Level 5 unlocks nothing, so the unlock text hides and the list is empty.
            Assert.False(At(view + "/UnlockText").activeSelf);
            Assert.Empty(Texts(view + "/Unlocks/Content"));
            Commands.Click(At(view + "/Finish"));
            ui.PlayerLevelUpModalView.ShowLevelUp(3);
            // Level 3 unlocks no vehicle, so the list starts with the parts title.
            Assert.Equal(new[] { "NEW PARTS", "MachineGun", "MachineGun.", "Quick Draw Mod", "Quick Draw Mod." }, Texts(view + "/Unlocks/Content"));
        }

        [Fact]
        public void TheLobbyShowsTheLeagueRisenSinceTheLastSignIn()
        {
            // The player data answer raises League to 5, so the lobby opens the league-up and
            // requests its reward.
            Answers(a => a["GET_PLAYER_DATA"]["scriptData"]["Player"]["League"] = 5);
            Lobby();
            Assert.True(Shown("PlayerLeagueUp"));
            Assert.Equal("Bronze 5", Text("Canvas/PlayerLeagueUpLayer/PlayerLeagueUp/leagueName"));
            Assert.Contains(GSServer.Sent, s => s.Key == "LEAGUE_UP_REWARD");
        }

        [Fact]
        public void TheLeagueUpShowsTheLeagueAndTheFirstRewardAndTheTableMarksTheGroup()
        {
            // Signed in with the league last shown: nothing at the lobby's opening.
            UIController ui = Lobby();
            Player player = GameMain.Instance.Player;
            const string view = "Canvas/PlayerLeagueUpLayer/PlayerLeagueUp/";
            Assert.False(Shown("PlayerLeagueUp"));

            // League 7 sits in the second group: icon League2, name Silver 2, rank range 600 - 699
            // and a first reward of 50.
            player.League = 7;
            player.CheckLeagueUp();
            Assert.Equal(new[] { "League2", "currency_2" }, new[] { Sprite(view + "leagueIcon"), Sprite(view + "rewardIcon") });
            Assert.Equal(new[] { "+ 50", "Silver 2", "600 - 699" }, Texts(view.TrimEnd('/')));
            // The first rise to a league requests its reward.
            Assert.Equal("LEAGUE_UP_REWARD", GSServer.Sent.Last().Key);
            Frames(1);
            Escape();
            Assert.False(Shown("PlayerLeagueUp"));
            // Closing the league-up marks the login league as checked.
            Assert.True(ui.LobbyManager.LobbyTokenAnimControl.CheckLoginLeague);

            // Down and up again: shown, but no reward the second time.
            int sent = GSServer.Sent.Count;
            player.League = 6;
            // Dropping to league 6 shows nothing.
            player.CheckLeagueUp();
            Assert.False(Shown("PlayerLeagueUp"));
            player.League = 7;
            player.CheckLeagueUp();
            Assert.True(Shown("PlayerLeagueUp"));
            // The reward reads -- because league 7's reward was already given.
            Assert.Equal("--", Text(view + "rewardAmount"));
            Assert.Equal(sent, GSServer.Sent.Count);

            // The table: the player's group of five marked, groups up to it passed, -1 ("--") for the missing fourth group.
            Commands.Click(At("Canvas/Lobby/League"));
            const string table = "Canvas/LeagueStructureLayer/LeagueStructure/";
            // The groups start at 0, 500 and 1000; the fourth group's -1 is shown as --.
            Assert.Equal(new[] { "0", "500", "1000", "--" }, Enumerable.Range(1, 4).Select(g => Text(table + "Group" + g + "/Rank")));
            // League 7 is in group 2, so only its title is yellow; ranks are green for groups 1
            // and 2, up to the player's group.
            Assert.Equal(new[] { Color.white, Color.yellow, Color.white, Color.white }, Enumerable.Range(1, 4).Select(g => At(table + "Group" + g + "/Title").GetComponent<Text>().color));
            Assert.Equal(new[] { Color.green, Color.green, Color.white, Color.white }, Enumerable.Range(1, 4).Select(g => At(table + "Group" + g + "/Rank").GetComponent<Text>().color));
            Commands.Click(At(table + "Close"));
            Assert.False(Shown("LeagueStructure"));
        }
    }
}
