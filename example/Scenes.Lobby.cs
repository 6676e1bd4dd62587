/*
 * Builds the lobby scene's object tree from code and registers the prefabs its views clone.
 * BuildLobby makes the UIController object, the canvas, sprite atlases named from the data files,
 * the preview roots and the backdrops. It then calls a Build helper for each screen, panel and
 * modal, handing each view its parts through Set under the view's field names.
 * RegisterLobbyPrefabs fills the static leagues table and creates the row, cell and tutorial
 * prefabs that BuildLobby later fetches by name from EngineHost, so it has to run first. Screens
 * and modals are found by the tags of the layers or objects they sit on.
 */
using System;
using System.Linq;
using Mech.Data;
using Newtonsoft.Json.Linq;
using TurboSquad;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Scene name that BuildLogin hands to LoginControl as its lobbyScene.
        /// </summary>
        public const string Lobby = "Exobot_Lobby";

        /// <summary>The leagues: 1 to 15, in groups of five (Bronze, Silver, Gold), 100 rank points each.</summary>
        static LeaderboardStructData leagues;

        /// <summary>
        /// Asks Ui for an object carrying a T and returns that component, so callers get the typed
        /// view or widget rather than its GameObject.
        /// </summary>
        static T Ui<T>(string name, Transform parent) where T : Component => Ui(name, parent, typeof(T)).GetComponent<T>();

        static Text Label(string name, Transform parent, string text = "")
        {
            Text t = Ui<Text>(name, parent);
            t.text = text;
            return t;
        }

        /// <summary>A panel the panel manager shows and hides by name; hidden at first unless shown.</summary>
        static GameObject Panel(string name, Transform parent, Type type, bool shown = false)
        {
            // The object gets both the view type and uGUIManagedPanel, so one GetComponent call on
            // it yields the view.
            GameObject go = Ui(name, parent, type, typeof(uGUIManagedPanel));
            // No call in this file passes shown, so every panel made here starts inactive and
            // waits to be shown.
            go.SetActive(shown);
            return go;
        }

        /// <summary>A tagged canvas layer; the panel in it is found by the tag.</summary>
        static Transform Layer(string tag, string name, Transform canvas)
        {
            GameObject layer = Ui(name, canvas);
            layer.tag = tag;
            return layer.transform;
        }

        /// <summary>A modal panel in a tagged layer of its own; later layers draw on top.</summary>
        static T Modal<T>(string tag, string name, Transform canvas) where T : Component =>
            Panel(name, Layer(tag, name + "Layer", canvas), typeof(T)).GetComponent<T>();

        /// <summary>
        /// Unlike Panel, Tagged puts the tag on the component's own object and adds no layer, no
        /// uGUIManagedPanel and no SetActive call; BuildLobbyScreen and BuildTopBar add
        /// uGUIManagedPanel themselves.
        /// </summary>
        static T Tagged<T>(string tag, string name, Transform parent) where T : Component
        {
            T c = Ui<T>(name, parent);
            c.tag = tag;
            return c;
        }

        /// <summary>
        /// Makes one Sprite per name, in the given order. For example, Atlas("Currencies",
        /// "currency_1", "currency_2", "currency_3") holds three sprites.
        /// </summary>
        static SpriteAtlas Atlas(string name, params string[] sprites) => new SpriteAtlas(name, sprites.Select(s => new Sprite(s)).ToArray());

        /// <summary>
        /// The callers in BuildItemAcquired discard the returned TweenScale; they only need the
        /// component to be on the label's object.
        /// </summary>
        static TweenScale Titled(Text text) => text.gameObject.AddComponent<TweenScale>();

        /// <summary>The lobby: UIController with every screen and modal it finds by tag, the preview roots, the overlays.</summary>
        static void BuildLobby()
        {
            // main carries the UIController, TutorialTrigger and AudioControl fetched from it
            // below; with no parent, it sits at the scene root.
            GameObject main = Add("UIController", null, typeof(UIController), typeof(TutorialTrigger), typeof(AudioControl));
            Add("uGUIManager", null, typeof(uGUIManager));
            // Every screen, layer and modal below goes under this canvas in creation order, so the
            // order of the calls also sets their stacking.
            Transform canvas = Ui("Canvas", null).transform;
            var ui = main.GetComponent<UIController>();

            // The atlases: blank sprites named after the data's models, grid styles, materials, currencies and leagues.
            JProperty[] parts = Data(Constants.Asset.AttachmentDataFolder).Properties().ToArray();
            JProperty[] vehicles = Data(Constants.Asset.VehicleFolder).Properties().ToArray();
            // Takes the Model of every part in the attachment data, then appends 1x1Rifle once
            // more at the end.
            string[] models = parts.Select(p => (string)p.Value["Model"]).Append("1x1Rifle").ToArray();
            // Each model yields two names, so 1x1Rifle gives Icon_1x1Rifle and Ortho_1x1Rifle. The
            // seven fixed names add Sketch_1x1Rifle through Sketch_Shield.
            Set(ui, "AttachmentAtlas", Atlas("Attachments", models.SelectMany(m => new[] { "Icon_" + m, "Ortho_" + m })
                .Concat(new[] { "1x1Rifle", "Ammo", "Reactor", "Plating", "Spring", "Thruster", "Shield" }.Select(s => "Sketch_" + s)).ToArray()));
            // Vehicle icons are keyed by each vehicle's Name, while vehicleStorageAtlas below is
            // keyed by its Id.
            Set(ui, "vehicleAtlas", Atlas("Vehicles", vehicles.Select(v => "Icon_" + v.Value["Name"]).ToArray()));
            // Distinct keeps one sprite per grid style even when many parts share it.
            Set(ui, "gridStyleAtlas", Atlas("GridStyles", parts.Select(p => (string)p.Value["GridStyle"]).Distinct().ToArray()));
            Set(ui, "propertyAtlas", Atlas("Properties", new[] { "level", "armor", "power", "speed", "max speed", "ammo", "reload", "enhance", "enhance2" }.Select(s => s + "_icon").ToArray()));
            // Adds one Mat_ sprite per item ID in the item data, plus Mat_blueprint at the end.
            Set(ui, "materialsAtlas", Atlas("Materials", Data(Constants.Asset.ItemFolder).Properties().Select(i => "Mat_" + i.Value["ID"]).Append("Mat_blueprint").ToArray()));
            Set(ui, "currencyAtlas", Atlas("Currencies", "currency_1", "currency_2", "currency_3"));
            Set(ui, "vehicleStorageAtlas", Atlas("VehicleStorage", vehicles.Select(v => "Vehicle_" + v.Value["Id"]).ToArray()));
            Set(ui, "LeagueAtlas", Atlas("Leagues", "League1", "League2", "League3"));

            // The camera, the 3D preview roots and the backdrops behind the screens.
            Add("Main Camera", null, typeof(Camera)).tag = "MainCamera";
            // Each preview object is tagged with its own name and holds one child root. Three of
            // them use the child name MechRoot and differ only by their parent.
            foreach ((string tag, string root) in new[] { ("LobbyMechPreview", "MechRoot"), ("HangarMechPreview", "MechRoot"),
                ("ProfileMechPreview", "VehicleRoot"), ("CraftAttachmentPreview", "AttachmentRoot"), ("VehicleStoragePreview", "MechRoot") })
            {
                GameObject preview = Add(tag, null);
                preview.tag = tag;
                Add(root, preview.transform);
            }
            GameObject backdrops = Add("UICameraBg", null, typeof(UICameraBgController));
            // Makes one inactive backdrop per UICameraBgType name, in the order Enum.GetNames
            // returns them (by underlying value), so the array follows the enum's value order.
            Set(backdrops.GetComponent<UICameraBgController>(), "backgrounds",
                Enum.GetNames(typeof(UICameraBgType)).Select(n => { GameObject b = Add(n, backdrops.transform); b.SetActive(false); return b; }).ToArray());

            // The splash, shown until the craft list and the lobby mech are ready.
            Set(ui, "splashScene", Label("Splash", canvas, "LOADING...").gameObject);
            // The music object starts inactive. The same AudioControl that receives it as
            // hangarBGM is also handed to UIController.
            GameObject music = Add("HangarBGM", main.transform);
            music.SetActive(false);
            Set(main.GetComponent<AudioControl>(), "hangarBGM", music);
            ui.AudioControl = main.GetComponent<AudioControl>();

            // BuildLobbyScreen must run before the lines that find Lobby/League and
            // Lobby/Settings. If those buttons do not exist yet, Transform.Find returns null and
            // the GetComponent call on it throws.
            BuildLobbyScreen(canvas);
            BuildTopBar(canvas);
            BuildHangar(canvas);
            BuildCraft(canvas);
            BuildVehicleStorage(canvas);
            // Profile and leaderboard get tagged layers like the modals but are created before
            // them, so every modal draws over them.
            Panel("PlayerProfile", Layer(UIController.ProfileScreen.ScreenTag, "ProfileLayer", canvas), typeof(PlayerProfileView));
            Panel("Leaderboard", Layer(UIController.Leaderboard.ScreenTag, "LeaderboardLayer", canvas), typeof(LeaderboardView));
            // The league table reads the static leagues, which only RegisterLobbyPrefabs fills; if
            // that has not run, the view is handed null.
            BuildLeagueStructure(canvas, canvas.Find("Lobby/League").GetComponent<Button>());

            // The modals, bottom to top.
            Modal<NewsView>(UIController.NewsViewScreen.ScreenTag, "News", canvas);
            Modal<ShopView>(UIController.ShopViewScreen.ScreenTag, "Shop", canvas);
            // Creates the settings modal, then BuildSettings adds its toggles and dropdown and
            // hooks the lobby's Settings button to it.
            BuildSettings(Modal<SettingsView>(UIController.Settings.ScreenTag, "Settings", canvas), canvas.Find("Lobby/Settings").GetComponent<Button>());
            Modal<ChestModal>(UIController.ChestModalScreen.ScreenTag, "Chest", canvas);
            Modal<ItemUpgradeModal>(UIController.ItemUpgradeModalScreen.ScreenTag, "ItemUpgrade", canvas);
            Modal<CombatResultModal>(UIController.Modal.CombatResultModal, "CombatResult", canvas);
            BuildLevelUp(Modal<LevelUpModalView>(UIController.Modal.LevelUpModal, "LevelUp", canvas));
            BuildPlayerLevelUp(Modal<PlayerLevelUpModalView>(UIController.Modal.PlayerLevelUpModal, "PlayerLevelUp", canvas));
            BuildLeagueUp(Modal<PlayerLeagueUpModalView>(UIController.Modal.PlayerLeagueUpModal, "PlayerLeagueUp", canvas));
            BuildItemAcquired(Modal<ItemAcquiredView>(UIController.ItemAcquired.ScreenTag, "ItemAcquired", canvas));
            // The message modal is the last modal layer, so it draws over every other modal.
            var modal = Modal<ModalView>(UIController.Modal.ModalTag, "Modal", canvas);
            Set(modal, "messageText", Label("Message", modal.transform));
            Set(modal, "confirmBtn", Ui<Button>("Confirm", modal.transform));

            // The fade-out toast gets no layer and no uGUIManagedPanel. It is tagged directly and
            // placed on the canvas after all the modal layers.
            var fade = Tagged<FadeOutModal>(UIController.Modal.FadeOutModalTag, "FadeOut", canvas);
            GameObject toast = Ui("Toast", fade.transform);
            toast.SetActive(false);
            Set(fade, "panel", toast);
            Set(fade, "messageText", Label("Message", toast.transform));

            // Created last on the canvas, so its backdrop and icon sit over everything else.
            var loading = Ui<ConnectLoadingScreen>("ConnectLoading", canvas);
            foreach (string part in new[] { "alphaBg", "loadingIcon" })
            {
                // Each child name is the field name with a capital first letter: alphaBg becomes
                // AlphaBg and loadingIcon becomes LoadingIcon. Each child is an inactive Image.
                GameObject go = Ui(char.ToUpper(part[0]) + part.Substring(1), loading.transform, typeof(Image));
                go.SetActive(false);
                Set(loading, part, go);
            }

            // The tutorial: its chapters' steps (keywords the screens answer), the prompt made from the prefab.
            var trigger = main.GetComponent<TutorialTrigger>();
            Set(trigger, "chapters", new[]
            {
                new TutorialTrigger.ChapterSteps { Chapter = TutorialChapter.Craft, Keywords = new[] { "CraftSelect:10202", "AcquiredViewCloseBtn", "TopBackBtn" } },
                new TutorialTrigger.ChapterSteps { Chapter = TutorialChapter.SetupVehicle, Keywords = new[] { "Weapon;10202", "Grid;1;1_0", "TopBackBtn" } }
            });
            // Fetches the Tutorial prefab that RegisterLobbyPrefabs creates, which is another
            // reason that method must run before BuildLobby.
            Set(trigger, "tutorialPrefab", EngineHost.GetAsset<GameObject>("Tutorial"));
            Set(trigger, "tutorialRoot", canvas);
            GameObject equipHint = Ui("EquipTutorialAnim", canvas);
            equipHint.SetActive(false);
            Set(trigger, "equipTutorialAnim", equipHint);
        }

        /// <summary>
        /// The lobby is tagged on its own object and managed as a panel, but unlike the Panel-made
        /// screens it is not deactivated here.
        /// </summary>
        static void BuildLobbyScreen(Transform canvas)
        {
            var lobby = Tagged<LobbyManager>(UIController.LobbyScreen.ScreenTag, "Lobby", canvas);
            lobby.gameObject.AddComponent<uGUIManagedPanel>();
            // The battle button starts the search on the lobby's matchmaking panel.
            var battle = Ui<Button>("Battle", lobby.transform);
            Set(lobby, "battleBtn", battle);
            // The battle button gets a persistent listener calling SearchMatch on the object that
            // AddMatchmakingUi returns for the lobby.
            battle.onClick.AddPersistentListener(AddMatchmakingUi(lobby.transform).SearchMatch);
            Set(lobby, "menuBtns", new[] { Ui<Button>("TokenStore", lobby.transform) });
            Set(lobby, "equipBtns", new[] { Ui<Button>("TokenStoreEquip", lobby.transform) });
            // League and Settings are not handed to the lobby. BuildLobby finds them by path and
            // hooks them to the league table and the settings modal.
            Ui<Button>("League", lobby.transform);
            Ui<Button>("Settings", lobby.transform);

            // The token animator sits on the lobby's own object. It gets the hidden ReceivedToken
            // label twice: as tokenAnim (its GameObject) and as tokenText (the Text).
            var tokens = lobby.gameObject.AddComponent<LobbyTokenAnimControl>();
            lobby.LobbyTokenAnimControl = tokens;
            Text received = Label("ReceivedToken", lobby.transform);
            received.gameObject.SetActive(false);
            Set(tokens, "tokenAnim", received.gameObject);
            Set(tokens, "tokenText", received);
        }

        static void BuildTopBar(Transform canvas)
        {
            var bar = Tagged<TopBarController>(UIController.TopBar.BarTag, "TopBar", canvas);
            bar.gameObject.AddComponent<uGUIManagedPanel>();
            Set(bar, "backBtn", Ui<Button>("Back", bar.transform));
            // Assigned as a property so that the lines below can reach the control through bar.
            // The whole control is filled first and hidden last.
            bar.GunCapControl = Ui<GunCapControl>("GunCap", bar.transform);
            Set(bar.GunCapControl, "energyText", Label("Energy", bar.GunCapControl.transform));
            GameObject ready = Ui("Ready", bar.GunCapControl.transform);
            ready.SetActive(false);
            Set(bar.GunCapControl, "readyMark", ready);
            bar.GunCapControl.gameObject.SetActive(false);
        }

        /// <summary>The league table, opened by the lobby's league button.</summary>
        static void BuildLeagueStructure(Transform canvas, Button open)
        {
            // The panel starts hidden inside its tagged layer; the button passed as open calls
            // OpenLeagueStructureView on it.
            var view = Panel("LeagueStructure", Layer(UIController.LeagueStructure.ScreenTag, "LeagueStructureLayer", canvas), typeof(LeagueStructureView)).GetComponent<LeagueStructureView>();
            open.onClick.AddPersistentListener(view.OpenLeagueStructureView);
            // This is the same leagues instance that BuildLeagueUp hands to the league-up modal.
            Set(view, "leagueStructData", leagues);
            Set(view, "closeBtn", Ui<Button>("Close", view.transform));
            Set(view, "leaguePassRpColor", Color.green);
            Set(view, "currentLeagueTitleColor", Color.yellow);
            // Four groups: the fourth (leagues 16 to 20) has no entry in the table.
            Set(view, "items", Enumerable.Range(1, 4).Select(group =>
            {
                var item = Ui<LeagueStructureItem>("Group" + group, view.transform);
                Set(item, "leagueGroup", group);
                Set(item, "titleText", Label("Title", item.transform, "LEAGUE " + group));
                Set(item, "rankText", Label("Rank", item.transform));
                return item;
            }).ToArray());
        }

        /// <summary>The settings modal, opened by the lobby's settings button: the music and sound toggles, the language.</summary>
        static void BuildSettings(SettingsView view, Button open)
        {
            open.onClick.AddPersistentListener(view.ShowSettings);
            Set(view, "musicToggle", Ui<Toggle>("Music", view.transform));
            Set(view, "soundToggle", Ui<Toggle>("Sound", view.transform));
            var language = Ui<Dropdown>("Language", view.transform);
            // Options in this order: English is index 0, Korean 1 and Japanese 2.
            language.options = new[] { "English", "Korean", "Japanese" }.Select(l => new Dropdown.OptionData { text = l }).ToList();
            Set(view, "languageDropdown", language);
        }

        static void BuildLevelUp(LevelUpModalView view)
        {
            Set(view, "propertyPrefab", EngineHost.GetAsset<GameObject>("LevelUpRow"));
            Set(view, "root", Ui("Rows", view.transform).transform);
            // The part icon is an Image inside a PartIcon container, while the vehicle icon sits
            // directly on the view.
            Set(view, "partIcon", Ui<Image>("Icon", Ui("PartIcon", view.transform).transform));
            Set(view, "vehicleIcon", Ui<Image>("VehicleIcon", view.transform));
            Set(view, "closeBtn", Ui<Button>("Close", view.transform));
            Set(view, "nameText", Label("Name", view.transform));
            Set(view, "levelText", Label("Level", view.transform));
        }

        static void BuildPlayerLevelUp(PlayerLevelUpModalView view)
        {
            Set(view, "unlockTitlePrefab", EngineHost.GetAsset<GameObject>("UnlockTitle"));
            Set(view, "unlockPrefab", EngineHost.GetAsset<GameObject>("UnlockRow"));
            Set(view, "scrollRect", Ui<ScrollRect>("Unlocks", view.transform));
            // Find looks up the Unlocks scroll view made on the line above, so Content lands
            // inside it. Swapping these two lines would make Find return null.
            Set(view, "root", Ui("Content", view.transform.Find("Unlocks")).transform);
            Set(view, "unlockText", Label("UnlockText", view.transform, "NEW PARTS CAN BE CRAFTED").gameObject);
            Set(view, "newLevelText", Label("NewLevel", view.transform));
            Set(view, "metalAmountText", Label("Metal", view.transform));
            Set(view, "tokenAmountText", Label("Token", view.transform));
            Set(view, "finishBtn", Ui<Button>("Finish", view.transform));
        }

        static void BuildLeagueUp(PlayerLeagueUpModalView view)
        {
            Set(view, "leagueStructData", leagues);
            foreach (string icon in new[] { "leagueIcon", "rewardIcon" }) Set(view, icon, Ui<Image>(icon, view.transform));
            TextFields(view, view.transform, "rewardAmount", "leagueName", "leagueRange");
            Set(view, "finishBtn", Ui<Button>("Finish", view.transform));
        }

        /// <summary>The reward pop-up: the part detail, the resource detail and the summary list in one window.</summary>
        static void BuildItemAcquired(ItemAcquiredView view)
        {
            Transform window = Ui("Window", view.transform).transform;
            Text title = Label("Title", window);
            Titled(title);
            Set(view, "titleText", title);

            var part = Ui<AcquiredPartDetail>("PartDetail", window);
            Set(view, "acquiredPartDetail", part);
            // All four row prefabs come from RegisterLobbyPrefabs.
            foreach ((string field, string prefab) in new[] { ("statPrefab", "StatRow"), ("thinStatPrefab", "ThinStatRow"), ("doubleStatPrefab", "DoubleStatRow"), ("enhanceStatPrefab", "EnhanceStatRow") })
                Set(part, field, EngineHost.GetAsset<GameObject>(prefab));
            Set(part, "root", Ui("Stats", part.transform).transform);
            Text partName = Label("Name", part.transform);
            Titled(partName);
            Set(part, "titleText", partName);
            Set(part, "rarityBg", Ui<Image>("RarityBg", part.transform));
            Set(part, "iconImage", Ui<Image>("Icon", part.transform));
            Set(part, "gridImage", Ui<Image>("Grid", part.transform));

            var resource = Ui<AcquiredResourceDetail>("ResourceDetail", window);
            Set(view, "acquiredResourceDetail", resource);
            Text resourceName = Label("Name", resource.transform);
            Titled(resourceName);
            Set(resource, "titleText", resourceName);
            Set(resource, "iconImage", Ui<Image>("Icon", resource.transform));
            Set(resource, "blueprintIcon", Ui<Image>("Blueprint", resource.transform));
            Set(resource, "amountText", Label("Amount", resource.transform));

            var list = Ui<AcquiredRewardList>("RewardList", window);
            Set(view, "acquiredRewardList", list);
            Set(list, "itemPrefab", EngineHost.GetAsset<GameObject>("RewardRow"));
            Set(list, "root", list.transform);

            // next, skip and close become the window's children Next, Skip and Close, set as
            // nextBtn, skipBtn and closeBtn.
            foreach (string button in new[] { "next", "skip", "close" })
                Set(view, button + "Btn", Ui<Button>(char.ToUpper(button[0]) + button.Substring(1), window));
        }

        /// <summary>The lobby's prefabs: stat rows, reward rows, level-up and unlock rows, the grid cell, the tutorial prompt.</summary>
        static void RegisterLobbyPrefabs()
        {
            // Each call starts a fresh table. The lobby views receive whichever instance is here
            // when BuildLobby runs.
            leagues = new LeaderboardStructData { name = "Leagues" };
            string[] groups = { "Bronze", "Silver", "Gold" };
            // Keys run from 1 to 15, with no 0. For league 7, groups[6 / 5] is Silver and 6 % 5 +
            // 1 is 2, giving Silver 2 with LowerRank 600 and UpperRank 699. League 15 is Gold 5,
            // covering 1400 to 1499.
            for (int league = 1; league <= 15; league++)
                leagues.StructData[league] = new LeagueData { LeagueName = groups[(league - 1) / 5] + " " + ((league - 1) % 5 + 1), LowerRank = (league - 1) * 100, UpperRank = league * 100 - 1 };

            foreach (string name in new[] { "StatRow", "ThinStatRow" })
                EngineHost.CreatePrefab(name, root => StatRow(root.GetComponent<ItemDetailStat>()), typeof(RectTransform), typeof(ItemDetailStat));
            EngineHost.CreatePrefab("DoubleStatRow", root =>
            {
                var row = root.GetComponent<ItemDetailDoubleStat>();
                // l and r give the fields lStat, lBg, rStat and rBg, and the children Left,
                // LeftBg, Right and RightBg.
                foreach (string side in new[] { "l", "r" })
                {
                    Set(row, side + "Stat", StatRow(Ui<ItemDetailStat>(side == "l" ? "Left" : "Right", root.transform)));
                    Set(row, side + "Bg", Ui<Image>(side == "l" ? "LeftBg" : "RightBg", root.transform));
                }
            }, typeof(RectTransform), typeof(ItemDetailDoubleStat));
            EngineHost.CreatePrefab("EnhanceStatRow", root =>
            {
                var row = root.GetComponent<ItemDetailEnhanceStat>();
                Set(row, "typeTitleText", Label("TypeTitle", root.transform));
                Set(row, "typeText", Label("Type", root.transform));
                Set(row, "icon", Ui<Image>("Icon", root.transform));
            }, typeof(RectTransform), typeof(ItemDetailEnhanceStat));
            EngineHost.CreatePrefab("RewardRow", root =>
            {
                var row = root.GetComponent<AcquireItem>();
                foreach (string image in new[] { "attachmentBg", "icon", "gridImage", "fragment" }) Set(row, image, Ui<Image>(image, root.transform));
                Set(row, "nameText", Label("Name", root.transform));
                Set(row, "amountText", Label("Amount", root.transform));
                // TweenScale is one of the prefab root's own components, listed after the builder,
                // not a child.
                Set(row, "tweenScale", root.GetComponent<TweenScale>());
            }, typeof(RectTransform), typeof(AcquireItem), typeof(TweenScale));
            EngineHost.CreatePrefab("LevelUpRow", root =>
            {
                var row = root.GetComponent<LevelUpInfo>();
                Set(row, "propertyIcon", Ui<Image>("Icon", root.transform));
                TextFields(row, root.transform, "titleText", "newValueText", "increaseValueText");
            }, typeof(RectTransform), typeof(LevelUpInfo));
            EngineHost.CreatePrefab("UnlockTitle", root => Set(root.GetComponent<UnlockTitle>(), "title", Label("Title", root.transform)),
                typeof(RectTransform), typeof(UnlockTitle));
            EngineHost.CreatePrefab("UnlockRow", root =>
            {
                var row = root.GetComponent<UnLockItem>();
                // Vehicle and Attachment are sibling containers: vehicle fields go under the first
                // and part fields under the second.
                GameObject vehicle = Ui("Vehicle", root.transform), part = Ui("Attachment", root.transform);
                Set(row, "vehicleObj", vehicle);
                Set(row, "attachmentObj", part);
                TextFields(row, vehicle.transform, "vehicleNameText", "vehicleSkillText", "vehicleGunText", "vehicleSpeedText", "vehicleDurabilityText");
                Set(row, "vehicleImage", Ui<Image>("vehicleImage", vehicle.transform));
                TextFields(row, part.transform, "attachmentNameText", "attachmentDescText");
                foreach (string image in new[] { "rarityBg", "gridStyle", "attachmentImage" }) Set(row, image, Ui<Image>(image, part.transform));
            }, typeof(RectTransform), typeof(UnLockItem));
            EngineHost.CreatePrefab("GridCell", root => Ui("Frame", root.transform, typeof(Image)), typeof(RectTransform), typeof(Image));
            // The prompt starts hidden and is handed to the TutorialController on the prefab root.
            EngineHost.CreatePrefab("Tutorial", root =>
            {
                GameObject prompt = Ui("Prompt", root.transform);
                prompt.SetActive(false);
                Set(root.GetComponent<TutorialController>(), "prompt", prompt.transform);
            }, typeof(RectTransform), typeof(TutorialController));
        }

        /// <summary>
        /// Fills a stat row in place and returns it, so the DoubleStatRow builder can wrap a
        /// freshly made row inline. The Capped mark and Quest button start hidden.
        /// </summary>
        static ItemDetailStat StatRow(ItemDetailStat row)
        {
            TextFields(row, row.transform, "titleText", "valueText", "enhanceText");
            GameObject capped = Ui("Capped", row.transform);
            capped.SetActive(false);
            Set(row, "cappedMark", capped);
            Button quest = Ui<Button>("Quest", row.transform);
            quest.gameObject.SetActive(false);
            Set(row, "questBtn", quest);
            return row;
        }
    }
}
