/*
 * Drives the vehicle storage screen end to end through clicks. Each test edits the canned server
 * answers, opens the storage from the hangar, then checks what the screen shows and which request
 * went out last. The first test covers the owned list, the grid view, choosing a hangar slot and
 * selling. The second covers level locks, the promo price and refused purchases. Both end by
 * asserting the engine logged no errors, so any exception along the way fails the test.
 */
using System.Linq;
using Example;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.LobbyTests;

namespace Game.Tests
{
    public class VehicleStorageTests : GameTest
    {
        /// <summary>
        /// Path prefix shared by every detail-panel lookup, so moving the panel needs one edit.
        /// </summary>
        const string Detail = "Canvas/VehicleStorage/Detail/";

        /// <summary>
        /// Reads the cards anew on each call, because selling or switching tabs rebuilds the list
        /// and an older array would hold stale cards.
        /// </summary>
        static VehicleItemCard[] Cards() => At("Canvas/VehicleStorage/List/Cards").GetComponentsInChildren<VehicleItemCard>();
        /// <summary>
        /// Key of the most recent entry in GSServer.Sent; Last throws if nothing has been sent yet.
        /// </summary>
        static string Sent() => GSServer.Sent.Last().Key;

        /// <summary>
        /// Always starts again from the lobby and then waits one frame for the storage to build.
        /// The sell part of the first test relies on this to reopen the storage after choosing a
        /// vehicle returned to the lobby.
        /// </summary>
        static void Storage()
        {
            UIController ui = LobbyTests.Lobby();
            ui.OpenScreen(ui.HangarScreen);
            Commands.Click(At("Canvas/Hangar/BottomBar/Garage"));
            Frames(1);
        }

        [Fact]
        public void TheStorageShowsOwnedVehiclesWithTheirStatsAndChoosesAndSellsThem()
        {
            // Replaces the shop list in the answer with an empty array, so the shop tab later has
            // no vehicle to select.
            Answers(a => a["VEHICLE_SHOP_LIST"]["scriptData"]["Shop"] = new Newtonsoft.Json.Linq.JArray());
            Storage();
            // The owned vehicles, the first selected: its stats, its model with the parts on the arms.
            Assert.Equal(new[] { "Rrex", "Titan" }, Cards().Select(c => Field<Text>(c, "vehicleNameText").text));
            Assert.Equal(new[] { "Rrex", "2 /5", "9", "13.5", "1518.8889", "None", "3" },
                new[] { "vehicleName", "levelText", "speedText", "speedCapText", "durabilityText", "skillText", "gunCapText" }.Select(t => Text(Detail + t)));
            Assert.Equal(4, At("VehicleStoragePreview/MechRoot/Rrex(Clone)").GetComponentsInChildren<DraraVan.AttachmentHitpointHUD>().Length);
            // The grid view: the model goes, each part's icon sits on its cell.
            Commands.Click(At(Detail + "PreviewGrid"));
            Assert.Equal(new[] { "Ortho_Rifle01", "Ortho_ReactorMod01", "Ortho_Shotgun01", "Ortho_Plating01" },
                At(Detail + "Orthos").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
            // Compares world positions: the second ortho icon must sit exactly on the fourth cell
            // of the left grid.
            Assert.Equal(At(Detail + "Grids/Left/Cells").transform.GetChild(3).position, At(Detail + "Orthos").transform.GetChild(1).position);
            Assert.Empty(At("VehicleStoragePreview/MechRoot").GetComponentsInChildren<DraraVan.AttachmentHitpointHUD>());

            // Titan chosen: the slot goes to the server and the lobby shows it.
            Commands.Click(Cards()[1].gameObject);
            Commands.Click(At(Detail + "Choose"));
            Assert.Equal("SET_HANGAR_SLOT", Sent());
            // 502 is the id the choose step must leave on the UI controller, which the test ties
            // to Titan.
            Assert.Equal(502, UIController.Instance.VehicleId);
            Assert.True(At("Canvas/Lobby").activeSelf);

            // Rrex sold for what its level gives: the rewards show and the list follows.
            Storage();
            Commands.Click(At(Detail + "Trashcan"));
            Assert.Equal("x 300\nx 3", Text(Detail + "SellModal/Items"));
            Commands.Click(At(Detail + "SellModal/Confirm"));
            Assert.Equal("SELL_VEHICLE", Sent());
            // Lets several frames pass so the reward window can appear after the sale before its
            // texts are read.
            Frames(10);
            Assert.Equal(new[] { "Metal", "x 300", "Scrap Metal", "x 3" }, At("Canvas/ItemAcquiredLayer/ItemAcquired/Window/RewardList").GetComponentsInChildren<Text>().Select(t => t.text));
            Assert.Equal(new[] { "Titan" }, Cards().Select(c => Field<Text>(c, "vehicleNameText").text));
            // An empty shop selects no vehicle: the grid tab does nothing.
            Commands.Click(At("Canvas/VehicleStorage/List/ShopTab"));
            Commands.Click(At(Detail + "PreviewGrid"));
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        [Fact]
        public void TheShopLocksByLevelShowsThePromoPriceAndBuysOnlyWhatThePlayerCanPay()
        {
            // Viper's metal comes before its materials.
            Answers(a => ((Newtonsoft.Json.Linq.JArray)a["VEHICLE_SHOP_LIST"]["scriptData"]["Shop"][2]["Requirement"]).AddFirst(Newtonsoft.Json.Linq.JObject.Parse("{ID: 1, Amount: 100}")));
            Storage();
            Commands.Click(At("Canvas/VehicleStorage/List/ShopTab"));
            VehicleItemCard[] cards = Cards();
            // Only the first card, Rrex, is unlocked; the other two show lock objects.
            Assert.Equal(new[] { false, true, true }, cards.Select(c => Field<GameObject>(c, "lockObject").activeSelf));
            Assert.Equal("UNLOCK AT LEVEL 4", Field<Text>(cards[1], "unlockText").text);
            Assert.Equal(new[] { true, false, false }, cards.Select(c => Field<VehiclePromo>(c, "promo").gameObject.activeSelf));
            // Rrex at half price: 100 of the 200 gems, which the player has.
            Assert.Equal("x 100", Text(Detail + "GemArea/GemAmount"));
            Assert.True(At(Detail + "BuyNow").activeSelf);
            // One gem short of the 100 the promo price needs, so BuyNow must refuse with a toast.
            GameMain.Instance.Player.Gems = 99;
            // Snapshot of the sent count; the later equality check proves neither refused purchase
            // reached the server.
            int count = GSServer.Sent.Count;
            Commands.Click(At(Detail + "BuyNow"));
            Assert.Equal("Not Enough Currency", Text("Canvas/FadeOut/Toast/Message"));
            // Viper is locked below level 6; at 6 its materials fall short.
            Commands.Click(cards[2].gameObject);
            Assert.True(At(Detail + "PurchaseMask").activeSelf);
            Assert.Equal("6", Text(Detail + "PurchaseMask/RequireLv"));
            GameMain.Instance.Player.Level = 6;
            // Viper is clicked again after the level change so the detail panel shows the purchase
            // view instead of the mask.
            Commands.Click(cards[2].gameObject);
            Assert.Equal(2, Texts(Detail + "Requirements/Items").Length);
            Commands.Click(At(Detail + "Purchase"));
            Assert.Equal("Not Enough Material", Text("Canvas/FadeOut/Toast/Message"));
            Assert.Equal(count, GSServer.Sent.Count);
            // The storage after the gem-priced Rrex: no buy button.
            Commands.Click(cards[0].gameObject);
            Commands.Click(At("Canvas/VehicleStorage/List/StorageTab"));
            Assert.False(At(Detail + "BuyNow").activeSelf);
            Commands.Click(At("Canvas/VehicleStorage/List/ShopTab"));
            // Cards are fetched again because the tab switches rebuilt the list.
            cards = Cards();

            // Exactly the promo price of 100 gems, so this purchase goes through.
            GameMain.Instance.Player.Gems = 100;
            Commands.Click(cards[0].gameObject);
            Commands.Click(At(Detail + "BuyNow"));
            Assert.Equal("PURCHASE_VEHICLE", Sent());
            // 503 is the id the bought vehicle must appear under in the player's mechs.
            Assert.Contains(503, GameMain.Instance.Player.Mechs.Keys);
            Assert.True(At("Canvas/Lobby").activeSelf);
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }
    }
}
