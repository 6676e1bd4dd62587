using System.Collections.Generic;
using System.Linq;
using Example;
using GameSparks.Core;
using Mech.Data;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.LobbyTests;

namespace Game.Tests
{
    public class CraftTests : GameTest
    {
        const string Screen = "Canvas/Craft/", Content = Screen + "CraftList/List/Content", Detail = Screen + "CraftDetail/";

        /// <summary>The lobby with the tutorial done and the crafting screen open (its list and detail started).</summary>
        static UIController Craft()
        {
            UIController ui = Lobby();
            ui.OpenScreen(ui.CraftView);
            Frames(1);
            return ui;
        }

        static CraftItem[] Entries() => At(Content).GetComponentsInChildren<CraftItem>();
        static void Click(string path) => Commands.Click(At(path));
        static void Select(int entry) => Commands.Click(Entries()[entry].gameObject);
        static string Toast() => Text("Canvas/FadeOut/Toast/Message");

        [Fact]
        public void TheListSortsGroupsLocksAndReusesItsEntries()
        {
            Craft();
            // Weapons by level requirement; locked above the player's level 3 (not at it); the first selected; all craftable.
            Assert.Equal(new[] { "Rifle", "Own: 1", "Shotgun", "Own: 1", "MachineGun", "Own: 1", "Sniper", "Own: 1", "4" }, Texts(Content));
            CraftItem[] weapons = Entries();
            Assert.Equal(new[] { true, false, false, false }, weapons.Select(e => e.transform.Find("Selected").gameObject.activeSelf));
            Assert.All(weapons, e => Assert.Equal(Color.black, e.GetComponent<Image>().color));
            Assert.Equal(new[] { Color.white, Color.gray, Color.gray },
                new[] { "Weapon", "Armor", "Mod" }.Select(f => At(Screen + "CraftList/" + f).GetComponent<Image>().color));

            // Mods and armour: a header per first enhance type, in the type's order.
            Click(Screen + "CraftList/Mod");
            Assert.Equal(new[] { "Reactor", "Reactor Mod", "Own: 1", "QuickDraw", "Quick Draw Mod", "Own: 1" }, Texts(Content));
            Assert.Equal(Color.white, At(Screen + "CraftList/Mod").GetComponent<Image>().color);
            Assert.Equal("Reactor Mod.", Text(Detail + "Stats/Rows/CraftDescRow(Clone)/Text"));
            Click(Screen + "CraftList/Armor");
            Assert.Equal(new[] { "None", "Light Plating", "Own: 1", "Plating", "Heavy Plating", "Own: 1" }, Texts(Content));

            // Back to weapons: the same pooled entries, nothing new made.
            Click(Screen + "CraftList/Weapon");
            Assert.Equal(weapons, Entries());
            CraftItemList list = UIController.Instance.CraftView.CraftItemList;
            Assert.Equal(4, Field<List<CraftItem>>(list, "itemList").Count);
            Assert.Equal(2, Field<List<CraftItemType>>(list, "itemTypeList").Count);
            // The tutorial's filter buttons.
            Assert.Same(At(Screen + "CraftList/Armor").GetComponent<Button>(), list.GetFilterArmorBtn());
            Assert.Same(At(Screen + "CraftList/Weapon").GetComponent<Button>(), list.GetFilterWeaponBtn());
        }

        [Fact]
        public void TheDetailShowsTheRowsOfEachKindAndPreviewsTheModel()
        {
            Craft();
            Select(1);
            Assert.Equal(new[] { "Shotgun.", "ARMOR", "40", "", "POWER", Formula.CalculationAttack(60, 6, 0.8f, 2.5f).ToString(), "",
                "RELOAD", "2.5s", "", "FIRE RATE", "75 rpm", "", "AMMO", "6", "", "RANGE", "120", "" }, Texts(Detail + "Stats/Rows"));

            // Armour: rarity and armour; the enhancement as stored, none for an empty one.
            Click(Screen + "CraftList/Armor");
            Assert.Equal(new[] { "Light Plating.", "RARITY", "1", "", "ARMOR", "150", "" }, Texts(Detail + "Stats/Rows"));
            Select(1);
            Assert.Equal(new[] { "MOD", "ARMOR <color=#ffffffff>+10%</color>" }, Texts(Detail + "Stats/Rows").Skip(7));

            // Mods: a ranged bonus; a fixed one (min = max) with the random bonus row from tier 3, hidden again below it.
            Click(Screen + "CraftList/Mod");
            Assert.Equal(new[] { "MOD", "POWER <color=#ffffffff>+5%~15%</color>" }, Texts(Detail + "Stats/Rows").Skip(7));
            Select(1);
            Assert.Equal(new[] { "MOD", "RELOAD <color=#ffffffff>+20% (RIFLE)</color>", "BONUS MOD", "RANDOM ENHANCE" }, Texts(Detail + "Stats/Rows").Skip(7));
            Select(0);
            Assert.Equal(9, Texts(Detail + "Stats/Rows").Length);

            // The preview: the model at its located place, spinning only while shown.
            Click(Detail + "Preview");
            Transform root = At("CraftAttachmentPreview/AttachmentRoot").transform;
            Assert.True(root.gameObject.activeInHierarchy);
            Assert.False(At(Detail + "Stats").activeSelf);
            Transform model = root.Find("ReactorMod01(Clone)");
            Assert.Equal(new Vector3(-16f, 247f, -523f), root.localPosition);
            Assert.Equal(new Vector3(0f, -10f, 0f), model.localPosition);
            float angle = root.localEulerAngles.y;
            Frames(3);
            Assert.NotEqual(angle, root.localEulerAngles.y);
            Click(Detail + "Stat");
            Assert.False(root.gameObject.activeInHierarchy);
            Assert.Equal(0, root.childCount);
            angle = root.localEulerAngles.y;
            Frames(3);
            Assert.Equal(angle, root.localEulerAngles.y);
        }

        [Fact]
        public void CraftingSendsOnlyWithEnoughAndRedrawsWhatIsOwned()
        {
            Craft();
            // Metal and gems listed before a material (one row made so far): the material's row.
            Entries()[2].GetRequirement().RequirementItmes = new[] { new CraftRequirementItem { ID = 1, Amount = 5 },
                new CraftRequirementItem { ID = 2, Amount = 5 }, new CraftRequirementItem { ID = 40001, Amount = 1 } };
            Select(2);
            Assert.Equal(new[] { "x 1 <color=#aaff00ff>(10)</color>" }, Texts(Detail + "Requirements"));
            Select(1);
            int sent = GSServer.Sent.Count;
            Click(Detail + "Craft");
            Assert.Equal(10202, GSServer.Sent.Last().Attributes["AttachmentId"]);
            Assert.Equal("Own: 2", Text(Content + "/CraftItem(Clone)#2/Own"));
            Assert.Equal(new[] { "x 3 <color=#aaff00ff>(7)</color>", "x 1 <color=#aaff00ff>(2)</color>" }, Texts(Detail + "Requirements"));
            Assert.Equal("Shotgun", Text("Canvas/ItemAcquiredLayer/ItemAcquired/Window/PartDetail/Name"));

            // A failed craft changes nothing.
            Answers(a => a.RemoveAll());
            Click("Canvas/ItemAcquiredLayer/ItemAcquired/Window/Close");
            Click(Detail + "Craft");
            Assert.Equal(sent + 2, GSServer.Sent.Count);
            Assert.Equal("Own: 2", Text(Content + "/CraftItem(Clone)#2/Own"));
            Assert.False(Shown("ItemAcquired"));

            // Too few materials, or gems for a gem-priced recipe (buy button, cost in red): a warning, nothing sent.
            GameMain.Instance.Player.Items.Single(i => i.ID == 40002).Amount = 0;
            Click(Detail + "Craft");
            Assert.Equal("Not Enough Materials!", Toast());
            Select(3);
            Assert.False(At(Detail + "Craft").activeSelf || At(Detail + "Requirements").activeSelf);
            Assert.Equal(Color.white, At(Detail + "GemArea/Amount").GetComponent<Text>().color);
            GameMain.Instance.Player.Gems = 10;
            Select(3);
            Assert.Equal("x 50", Text(Detail + "GemArea/Amount"));
            Assert.Equal(Color.red, At(Detail + "GemArea/Amount").GetComponent<Text>().color);
            Click(Detail + "BuyNow");
            Assert.Equal("Not Enough Currency!", Toast());
            Assert.Equal(sent + 2, GSServer.Sent.Count);

            // An unavailable recipe after the gem-priced one: only the warning, no buy button or cost.
            Entries()[0].GetRequirement().Available = false;
            Select(0);
            Assert.True(At(Detail + "Warning").activeSelf);
            Assert.False(At(Detail + "BuyNow").activeSelf || At(Detail + "GemArea").activeSelf);
        }

        [Fact]
        public void ACrateShowsItsRewardsAndOpensWithEnoughItems()
        {
            UIController ui = Lobby();
            // The crate's cell in the hangar's inventory opens its view in the material detail.
            ui.OpenScreen(ui.HangarScreen);
            Click("Canvas/Hangar/Inventory/ItemsTab");
            InventoryItem cell = At("Canvas/Hangar/Inventory/Cells").GetComponentsInChildren<InventoryItem>()[3];
            Commands.Click(cell.gameObject);
            const string view = "Canvas/Hangar/MaterialDetail/";

            // Currency, part, part, vehicle, item: the icon by id range, the grid only for parts.
            CrateItem[] tiles = At(view + "CrateDetail/Rewards/Content").GetComponentsInChildren<CrateItem>();
            Assert.Equal(new[] { "currency_1", "Icon_Rifle01", "Icon_Plating02", "Icon_Viper", null },
                tiles.Select(t => t.transform.Find("Icon").GetComponent<Image>().sprite?.name));
            Assert.Equal(new[] { false, true, true, false, false }, tiles.Select(t => t.transform.Find("Grid").gameObject.activeSelf));
            Commands.Click(tiles[1].gameObject);
            Assert.Equal(new[] { "Rifle", "Rifle." }, Texts(view + "CrateDetail/ItemDetail"));
            Commands.Click(tiles[3].gameObject);
            Assert.False(At(view + "CrateDetail/ItemDetail").activeSelf);
            Assert.Equal(new[] { Color.clear, Color.clear, Color.clear, Color.white, Color.clear }, tiles.Select(t => t.transform.Find("Selection").GetComponent<Image>().color));

            // 3 crates, 2 a time: opened on the server, the rewards shown, then too few.
            Assert.Equal(Color.white, At(view + "CrateOpen/Amount").GetComponent<Text>().color);
            int sent = GSServer.Sent.Count;
            Click(view + "CrateOpen/Open");
            Assert.Equal(41001, GSServer.Sent.Last().Attributes["ItemId"]);
            Assert.Equal(Color.red, At(view + "CrateOpen/Amount").GetComponent<Text>().color);
            Assert.Equal("<size=28>X </size><size=36>1</size>", Field<Text>(cell, "amountText").text);
            Assert.Equal("x 1", Text(view + "amountText"));
            Assert.True(Shown("ItemAcquired"));
            Assert.Equal(new[] { "Metal", "x 200" }, Texts("Canvas/ItemAcquiredLayer/ItemAcquired/Window/ResourceDetail"));
            Click(view + "CrateOpen/Open");
            Assert.Equal("Not Enough Items", Toast());
            Assert.Equal(sent + 1, GSServer.Sent.Count);
        }
    }
}
