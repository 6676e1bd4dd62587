using System.Linq;
using Example;
using GameSparks.Core;
using Mech.Data;
using TurboSquad;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.LobbyTests;

namespace Game.Tests
{
    public class HangarTests : GameTest
    {
        static string[] Panels() => new[] { "PartsLayout", "Inventory", "BottomBar", "ItemDetail", "MaterialDetail" }.Where(Shown).ToArray();

        static UIController Hangar()
        {
            UIController ui = LobbyTests.Lobby();
            ui.OpenScreen(ui.HangarScreen);
            Frames(1);
            return ui;
        }

        [Fact]
        public void TheHangarOpensItsPanelsRunsTheTutorialOnceAndGoesBackThroughThePreview()
        {
            UIController ui = LobbyTests.Lobby();
            Escape(); // the news the lobby opens with
            HangarScreen hangar = ui.HangarScreen;
            Scenes.Set(ui.TutorialTrigger, "chapters", new[]
            {
                new TutorialTrigger.ChapterSteps { Chapter = TutorialChapter.SetupVehicle, Keywords = new[] { "Mod", "Grid;1;1_0", "TopBackBtn" } }
            });
            GameMain.Instance.Player.Tutorial.SetupTutorial(new[] { new TutorialData(1, "SetupVehicle", 0) });
            ui.CallTutorialTrigger(true);
            ui.OpenScreen(hangar);
            // The layout and the inventory have both reported: the prompt points at the listed mod, the drag hint shows.
            Assert.Equal(new[] { "PartsLayout", "Inventory", "BottomBar" }, Panels());
            Assert.Equal(hangar.InventoryManager.GetModAttachment(), Field<Transform>(TutorialController.Instance, "target"));
            Assert.True(At("Canvas/EquipTutorialAnim").activeSelf);
            TutorialController.Instance.Stop();
            hangar.PartsLayoutManager.Init();
            Assert.True(At("Canvas/EquipTutorialAnim").activeSelf);

            // The keywords: the weapon's cell, the grid cell, the back button; an unknown one only warns.
            ui.CallTutorialTrigger(true);
            Assert.Equal(hangar.PartsLayoutManager.GetEquipModGridPos(EquipSide.Left, new GridAxis(0, 0)), hangar.HelpTutorialSearch("UnequipGun;10101"));
            Assert.Equal(At("Canvas/Hangar/PartsLayout/Grids/Front/Cells").transform.GetChild(2), hangar.HelpTutorialSearch("Grid;1;1_0"));
            Assert.Equal(ui.TopBarController.GetBackBtn(), hangar.HelpTutorialSearch("TopBackBtn"));
            Assert.Null(hangar.HelpTutorialSearch("Battle"));
            Assert.NotNull(TutorialController.Instance);
            // No free armour part and no Shotgun in the inventory: the tutorial stops.
            Assert.Null(hangar.HelpTutorialSearch("Shield"));
            Assert.Null(TutorialController.Instance);
            ui.CallTutorialTrigger(true);
            Assert.Null(hangar.HelpTutorialSearch("Weapon;10202"));
            Assert.Null(TutorialController.Instance);

            // The preview: the vehicle with its parts instead of the layout; back leaves it, then the hangar.
            Commands.Click(At("Canvas/Hangar/BottomBar/Preview"));
            Assert.Equal(UIController.Mech3DRootEnum.Hangar, ui.CurrentEnableRoot());
            Assert.Equal(4, At("HangarMechPreview/MechRoot/Rrex(Clone)").GetComponentsInChildren<DraraVan.AttachmentHitpointHUD>(true).Length);
            Assert.False(At("Canvas/Hangar/PartsLayout/Equipped").activeSelf);
            Escape();
            Assert.False(hangar.PartsLayoutManager.IsPreviewVehicle);
            Assert.True(At("Canvas/Hangar/PartsLayout/Equipped").activeSelf && Shown("PartsLayout"));
            Assert.Equal(UIController.Mech3DRootEnum.None, ui.CurrentEnableRoot());
            Escape();
            Assert.Empty(Panels());
            Assert.True(At("Canvas/Lobby").activeSelf);

            // A pre-selected item skips the layout and opens its detail; closing hides every panel.
            ui.OpenScreen(hangar, InventoryManager.InventoryType.Items, 41001);
            Assert.Equal(new[] { "Inventory", "BottomBar", "MaterialDetail" }, Panels());
            Assert.Equal(new[] { "Supply Crate", "x 3" }, new[] { "nameText", "amountText" }.Select(t => Text("Canvas/Hangar/MaterialDetail/" + t)));
            Commands.Click(At("Canvas/Hangar/MaterialDetail/Close"));
            Assert.Equal(new[] { "PartsLayout", "Inventory", "BottomBar" }, Panels());
            ui.OpenScreen(ui.LobbyManager);
            Assert.Empty(Panels());
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        /// <summary>Presses on a part's view and drags it past the threshold, as the event system does.</summary>
        static PointerEventData Take(Transform view)
        {
            var part = view.GetComponent<DraggingAttachment>();
            Vector2 at = new Vector2(view.position.x, view.position.y);
            var data = new PointerEventData { position = at, pressPosition = at, pointerPress = view.gameObject };
            part.OnPointerDown(data);
            data.position += new Vector2(20, 0);
            part.OnBeginDrag(data);
            part.OnDrag(data);
            return data;
        }

        static void Drop(Transform view, PointerEventData data, Vector3 at)
        {
            var part = view.GetComponent<DraggingAttachment>();
            data.position = new Vector2(at.x, at.y);
            part.OnDrag(data);
            part.OnPointerUp(data);
            part.OnEndDrag(data);
        }

        static Color[] Colors(string side) =>
            At("Canvas/Hangar/PartsLayout/Grids/" + side + "/Cells").GetComponentsInChildren<Image>().Where(i => i.name != "Frame").Select(i => i.color).ToArray();

        [Fact]
        public void PartsAreDraggedOffAndOntoTheGridsAndAnEnhancerShowsItsBonuses()
        {
            UIController ui = Hangar();
            PartsLayoutManager layout = ui.HangarScreen.PartsLayoutManager;
            Player player = GameMain.Instance.Player;
            // The cells follow the vehicle's grid states: the Left side's NotExist cell has none.
            Assert.Equal(new[] { 6, 4, 8, 8 }, new[] { "Front", "Back", "Left", "Right" }.Select(s => At("Canvas/Hangar/PartsLayout/Grids/" + s + "/Cells").transform.childCount));
            Assert.Null(layout.GetEquipModGridPos(EquipSide.Left, new GridAxis(2, 2)));

            // The reactor mod next to the rifle: one tap shows its buff area and the rifle's power bonus, the next hides them.
            Transform mod = layout.GetEquippedTransform(5), rifle = layout.GetEquippedTransform(1);
            Color black = rifle.Find("Grids").GetChild(0).GetComponent<Image>().color;
            Commands.Click(mod.gameObject);
            Assert.Equal(4, mod.Find("Buff").childCount);
            Assert.True(mod.Find("Buff").gameObject.activeSelf);
            Transform bonus = mod.Find("EnhancedInfo").GetChild(0);
            Assert.Equal(rifle.position, bonus.position);
            Assert.Equal(new[] { "power_icon", "+2.4444444" }, new[] { bonus.GetComponentInChildren<Image>().sprite.name, bonus.GetComponentInChildren<Text>().text });
            Assert.NotEqual(black, rifle.Find("Grids").GetChild(0).GetComponent<Image>().color);
            Commands.Click(mod.gameObject);
            Assert.False(mod.Find("Buff").gameObject.activeSelf || mod.Find("EnhancedInfo").gameObject.activeSelf);
            Assert.Equal(black, rifle.Find("Grids").GetChild(0).GetComponent<Image>().color);
            // Two bonuses cycle, one row a slot further each second.
            ((AttachmentEnhancer)player.GetAttachment(5)).AttachmentEnhancement.Enhancements = new[]
            {
                new EnhanceAttribute { Enhance = EnhanceType.Power, Value = 10, Type = ValueType.Percent },
                new EnhanceAttribute { Enhance = EnhanceType.Ammo, Value = 5 }
            };
            layout.Init();
            Commands.Click(layout.GetEquippedTransform(5).gameObject);
            EnhancedInfo[] rows = layout.GetEquippedTransform(5).GetComponentsInChildren<EnhancedInfo>();
            Assert.Equal(new[] { "+2.4444444", "+5" }, rows.Select(r => r.GetComponentInChildren<Text>().text));
            float[] Slots() => rows.Select(r => Mathf.Round(r.transform.localPosition.y / 64)).ToArray();
            Assert.Equal(new[] { 0f, -1f }, Slots());
            EngineHost.Run(1.05f, Commands.FrameTime);
            Assert.Equal(new[] { -1f, 0f }, Slots());

            // The shotgun's upgrade under way is marked.
            player.PlayerUpgrade.UpgradeSlots.Add(new UpgradeSlotInfo { PlayerPartId = 2, NextLevel = 3 });
            layout.Init();
            Transform shotgun = layout.GetEquippedTransform(2);
            Frames(1);
            Assert.True(shotgun.Find("Upgrade").gameObject.activeSelf);

            // The rifle taken up is off the vehicle at once; the cells where it fits show green.
            rifle = layout.GetEquippedTransform(1);
            PointerEventData drag = Take(rifle);
            Assert.DoesNotContain(player.GetAttachment(1), player.Mechs[501].EquippedAttachments[EquipSide.Left]);
            Color free = new Color(0, 1, 0, 0.5f), used = new Color(0, 0, 0, 0.5f);
            Assert.Equal(new[] { used, free, free, free, free, free }, Colors("Front"));
            // Dropped near the Front cell (2, 1), it is fitted there on the server and sits on the cell.
            Transform cell = layout.GetEquipModGridPos(EquipSide.Front, new GridAxis(2, 1));
            Drop(rifle, drag, cell.position + new Vector3(12, -8));
            GSSentRequest sent = GSServer.Sent.Last();
            Assert.Equal(new object[] { "UPD_ATTACHMENT", "Front", 2, 1 }, new[] { sent.Key, sent.Attributes["Side"], sent.Attributes["X"], sent.Attributes["Y"] });
            Assert.Equal(new GridAxis(2, 1), player.GetAttachment(1).EquippedGrid);
            Assert.Equal(cell.position, rifle.position);
            Assert.All(Colors("Front"), c => Assert.Equal(used, c));

            // Waiting for a battle, a drag only warns.
            int count = GSServer.Sent.Count;
            PhotonNetwork.CreateRoom("wait");
            Commands.Drag(rifle.gameObject, 0, 400);
            PhotonNetwork.LeaveRoom();
            Assert.Equal("Wait To Battle", Text("Canvas/FadeOut/Toast/Message"));
            Assert.Equal(cell.position, rifle.position);
            Assert.Equal(count, GSServer.Sent.Count);

            // Dropped elsewhere, it is taken off on the server, its view goes and the inventory lists it.
            Commands.Drag(rifle.gameObject, 0, 400);
            sent = GSServer.Sent.Last();
            Assert.Equal(new object[] { "UPD_ATTACHMENT", "None" }, new[] { sent.Key, sent.Attributes["Side"] });
            Assert.Null(layout.GetEquippedTransform(1));
            Assert.Equal(EquipSide.None, player.GetAttachment(1).EquippedSide);
            Assert.NotNull(ui.HangarScreen.InventoryManager.GetWeaponAttachment(10101));
            Assert.Equal("1", Text("Canvas/TopBar/GunCap/Energy"));
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        [Fact]
        public void AnInventoryPartDraggedOntoFreeCellsIsFittedAndOneDroppedOnAFullSideComesBack()
        {
            UIController ui = Hangar();
            InventoryManager inventory = ui.HangarScreen.InventoryManager;
            var warnings = Logs(LogType.Warning);
            // The Jericho fills the free Back side: fitted on the server, shown on the layout, no longer listed, one gun more.
            Vector3 back = ui.HangarScreen.PartsLayoutManager.GetEquipModGridPos(EquipSide.Back, new GridAxis(0, 0)).position;
            Transform cell = inventory.GetWeaponAttachment(10601);
            Commands.Drag(cell.gameObject, back.x - cell.position.x, back.y - cell.position.y);
            GSSentRequest sent = GSServer.Sent.Last();
            Assert.Equal(new object[] { "UPD_ATTACHMENT", 8, "Back", 0, 0 }, new[] { sent.Key, sent.Attributes["PartId"], sent.Attributes["Side"], sent.Attributes["X"], sent.Attributes["Y"] });
            Assert.Equal(back, ui.HangarScreen.PartsLayoutManager.GetEquippedTransform(8).position);
            Assert.Null(inventory.GetWeaponAttachment(10601));
            Assert.Equal("3", Text("Canvas/TopBar/GunCap/Energy"));
            GameObject ready = ui.TopBarController.GunCapControl.transform.Find("Ready").gameObject;
            Assert.True(ready.activeSelf);

            // The Sniper dropped on the full Back side: the warning, and it stays listed, not fitted; nothing was taken off.
            int count = GSServer.Sent.Count;
            cell = inventory.GetWeaponAttachment(10301);
            Commands.Drag(cell.gameObject, back.x - cell.position.x, back.y - cell.position.y);
            Assert.Equal("No room for Sniper on Back", warnings.Last());
            Assert.DoesNotContain(GSServer.Sent.Skip(count), r => r.Key == "UPD_ATTACHMENT");
            Assert.True(ready.activeSelf);
            Assert.NotNull(inventory.GetWeaponAttachment(10301));
            Assert.Null(ui.HangarScreen.PartsLayoutManager.GetEquippedTransform(7));
            Assert.Equal(EquipSide.None, GameMain.Instance.Player.GetAttachment(7).EquippedSide);
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        [Fact]
        public void TheRedeemGuideOpensTheHangarAtItsItemOnTheFirstOpening()
        {
            UIController ui = LobbyTests.Lobby();
            ui.OpenScreen(ui.CraftView);
            Frames(1);
            // Heavy Plating asks for a Redeem Ticket: the guide's button opens the hangar, not opened before, at the ticket.
            Commands.Click(At("Canvas/Craft/CraftList/Armor"));
            Commands.Click(At("Canvas/Craft/CraftList/List/Content/CraftItem(Clone)#2"));
            Commands.Click(At("Canvas/Craft/CraftDetail/Guide/Go"));
            Assert.Equal(new[] { "Inventory", "BottomBar", "MaterialDetail" }, Panels());
            Assert.Equal("Redeem Ticket", Text("Canvas/Hangar/MaterialDetail/nameText"));
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        [Fact]
        public void TheInventoryShowsItemsWithAmountsAndRarityAndOpensTheirDetail()
        {
            UIController ui = Hangar();
            InventoryManager inventory = ui.HangarScreen.InventoryManager;
            // A tapped part shows its detail.
            Commands.Click(inventory.GetWeaponAttachment(10301).gameObject);
            Assert.Equal(new[] { "57", "WEAPON", "MANUAL" }, At("Canvas/Hangar/ItemDetail/LevelPR").GetComponentsInChildren<Text>().Select(t => t.text));

            Commands.Click(At("Canvas/Hangar/Inventory/ItemsTab"));
            InventoryItem[] cells = At("Canvas/Hangar/Inventory/Cells").GetComponentsInChildren<InventoryItem>();
            string[] Texts(string field) => cells.Select(c => Field<Text>(c, field).text).ToArray();
            Color[] Backgrounds() => cells.Select(c => c.GetComponent<Image>().color).ToArray();
            Assert.Equal(new[] { "Scrap Metal", "Circuit Board", "Redeem Ticket", "Supply Crate" }, Texts("nameText"));
            Assert.Equal(new[] { "10", "3", "1", "3" }.Select(n => "<size=28>X </size><size=36>" + n + "</size>"), Texts("amountText"));
            Assert.Equal(new[] { "Mat_40001", "Mat_40002", "Mat_40003", "Icon_1x1Rifle" }, cells.Select(c => Field<Image>(c, "iconImage").sprite.name));
            Assert.Equal(new[] { false, false, false, true }, cells.Select(c => Field<Image>(c, "blueSprint").gameObject.activeSelf));
            // A crate takes the colour of its first reward: a currency the first rarity's, a mod its level's.
            Color plain = new Color(0.53f, 0.51f, 0.6f, 1f);
            Assert.Equal(new[] { plain, plain, plain, Constants.RarityColor.EnhancerRarityColor[0] }, Backgrounds());
            ((Crate)GameMain.Instance.Player.Items[3]).Rewards[0].RewardId = 30201;
            inventory.ShowItems();
            Assert.Equal(Constants.RarityColor.EnhancerRarityColor[3], Backgrounds()[3]);

            // A click opens the item's detail instead of the layout and marks the one cell selected.
            Commands.Click(cells[0].gameObject);
            Commands.Click(cells[3].gameObject);
            Assert.Equal(new[] { "Inventory", "BottomBar", "ItemDetail", "MaterialDetail" }, Panels());
            Assert.Equal(new[] { "Supply Crate", "x 3" }, new[] { "nameText", "amountText" }.Select(t => Text("Canvas/Hangar/MaterialDetail/" + t)));
            Assert.Equal(new[] { false, false, false, true }, cells.Select(c => Field<Image>(c, "selectImage").gameObject.activeSelf));
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }
    }
}
