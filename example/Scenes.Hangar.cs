/*
 * Builds the hangar screen and the vehicle storage, and registers the prefabs they fetch by name.
 * ButtonTo and TextFields are small helpers; TextFields names each label after the field it fills,
 * so one string names both. BuildGrids makes the four equip sides for both screens, and only the
 * hangar's grids get 2D colliders. The hangar's panels are named so BuildCraft can later find
 * Hangar/MaterialDetail. RegisterHangarPrefabs registers PartGrid, BuffGrid and EnhancedAnim
 * before the PartView builder that fetches them.
 */
using Mech.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// With no click given, the button comes back unwired, for callers that only store it in a
        /// field.
        /// </summary>
        static Button ButtonTo(string name, Transform parent, UnityEngine.Events.UnityAction click = null)
        {
            Button button = Ui<Button>(name, parent);
            if (click != null) button.onClick.AddPersistentListener(click);
            return button;
        }

        /// <summary>
        /// Each string is both the field to set and the label's object name, and the target is
        /// returned so calls can chain.
        /// </summary>
        static T TextFields<T>(T target, Transform parent, params string[] texts) where T : Component
        {
            foreach (string text in texts) Set(target, text, Label(text, parent));
            return target;
        }

        /// <summary>The four sides' grids; in the hangar each has a hit area for the drop (left of the body, its cells grow to the left).</summary>
        static EquippableGridControl BuildGrids(Transform parent, bool hitAreas)
        {
            var grids = Ui<EquippableGridControl>("Grids", parent);
            // Front sits 250 below the centre and Back 250 above, while Left and Right sit 300 to
            // either side.
            foreach ((EquipSide side, float x, float y) in new[] { (EquipSide.Front, 0f, -250f), (EquipSide.Back, 0f, 250f), (EquipSide.Left, -300f, 0f), (EquipSide.Right, 300f, 0f) })
            {
                var grid = Ui<EquippableGrids>(side.ToString(), grids.transform);
                var area = (RectTransform)grid.transform;
                area.localPosition = new Vector3(x, y);
                // Pivot 0.75 puts three quarters of the width left of the position, and 0.25 puts
                // three quarters right. At width 200 the left grid spans x -450 to -250 and the
                // right grid 250 to 450.
                area.pivot = new Vector2(side == EquipSide.Left ? 0.75f : 0.25f, 0.5f);
                // Width starts at 0 and height is 300; the width is not changed here.
                area.sizeDelta = new Vector2(0, 300);
                Set(grid, "side", side);
                Set(grid, "gridPrefab", EngineHost.GetAsset<GameObject>("GridCell"));
                Set(grid, "gridParent", Ui("Cells", grid.transform).transform);
                Set(grid, "sideTag", Ui("SideTag", grid.transform, typeof(Image)).transform);
                // A side gets a BoxCollider2D only when hitAreas is true.
                if (hitAreas) Set(grid, "boxCollider2D", grid.gameObject.AddComponent<BoxCollider2D>());
                // The lower-cased side names give the fields front, back, left and right.
                Set(grids, side.ToString().ToLower(), grid);
            }
            return grids;
        }

        /// <summary>The hangar's panels: the parts layout with the four sides' grids and the part views, the inventory, the bars and details.</summary>
        static void BuildHangar(Transform canvas)
        {
            var hangar = Tagged<HangarScreen>(UIController.HangarScreenTag.ScreenTag, "Hangar", canvas);
            // The parts layout is built active but hidden, as the kit leaves a panel not shown yet: its grids can be set up
            // on a first opening straight into an item's detail, which does not show it.
            var layout = hangar.PartsLayoutManager = Panel("PartsLayout", hangar.transform, typeof(PartsLayoutManager), true).GetComponent<PartsLayoutManager>();
            // The Hide state is set by hand so the panel manager treats the active layout as
            // hidden.
            layout.GetComponent<uGUIPanelManager.uGUIManagedPanel>().panelState = uGUIPanelManager.PanelState.Hide;
            // Passing true gives the hangar's grids their drop colliders.
            Set(layout, "gridControl", BuildGrids(layout.transform, true));
            Set(layout, "equippedAttachmentCanvasGroup", Ui<CanvasGroup>("Equipped", layout.transform));
            Set(layout, "partViewPrefab", EngineHost.GetAsset<GameObject>("PartView"));

            var inventory = hangar.InventoryManager = Panel("Inventory", hangar.transform, typeof(InventoryManager)).GetComponent<InventoryManager>();
            // The two tab buttons call the inventory's own methods. The inventory is given the
            // Cells root and both cell prefabs.
            ButtonTo("PartsTab", inventory.transform, inventory.ShowParts);
            ButtonTo("ItemsTab", inventory.transform, inventory.ShowItems);
            Set(inventory, "root", Ui("Cells", inventory.transform).transform);
            Set(inventory, "partCellPrefab", EngineHost.GetAsset<GameObject>("InventoryPart"));
            Set(inventory, "itemCellPrefab", EngineHost.GetAsset<GameObject>("InventoryItem"));

            var detail = hangar.ItemDetailPanel = Panel("ItemDetail", hangar.transform, typeof(ItemDetailPanel)).GetComponent<ItemDetailPanel>();
            // The level and PR block holds two labels named after their fields, the fire type's
            // text one level down under FireType, and two images.
            var pr = Ui<ItemDetailLevelPR>("LevelPR", detail.transform);
            TextFields(pr, pr.transform, "prText", "attachmentTypeText");
            Set(pr, "fireTypeText", Label("Text", Ui("FireType", pr.transform).transform));
            foreach (string image in new[] { "attachmentIcon", "gridStyleIcon" }) Set(pr, image, Ui<Image>(image, pr.transform));
            Set(detail, "levelPR", pr);
            ButtonTo("Close", detail.transform, detail.Close);

            var bar = hangar.BottomBarController = Panel("BottomBar", hangar.transform, typeof(BottomBarController)).GetComponent<BottomBarController>();
            // The bottom bar's Preview button calls the parts layout, not the bar, while Garage
            // opens the vehicle storage through the bar.
            ButtonTo("Preview", bar.transform, layout.ClickPreviewBtn);
            ButtonTo("Garage", bar.transform, bar.OpenVehicleStorage);

            // BuildCraft looks this panel up as Hangar/MaterialDetail to add the crate view, so
            // renaming either part of that path breaks the lookup.
            var material = hangar.MaterialDetailPanel = Panel("MaterialDetail", hangar.transform, typeof(MaterialDetailPanel)).GetComponent<MaterialDetailPanel>();
            TextFields(material, material.transform, "nameText", "amountText");
            Set(material, "icon", Ui<Image>("Icon", material.transform));
            ButtonTo("Close", material.transform, material.Close);
            // The vehicle detail and upgrade view are only created and assigned to the hangar;
            // nothing is wired into them here.
            hangar.VehicleDetailPanel = Panel("VehicleDetail", hangar.transform, typeof(VehicleDetailPanel)).GetComponent<VehicleDetailPanel>();
            hangar.UpgradeVehicleView = Panel("UpgradeVehicle", hangar.transform, typeof(UpgradeVehicleView)).GetComponent<UpgradeVehicleView>();
        }

        /// <summary>The vehicle storage and shop: the list with its tabs and the detail with the model or grid preview, the costs and the sale's confirmation.</summary>
        static void BuildVehicleStorage(Transform canvas)
        {
            // Layer provides the transform that becomes the storage screen, and VehicleStorage is
            // added to it.
            Transform layer = Layer(UIController.VehicleStorageScreen.ScreenTag, "VehicleStorage", canvas);
            var storage = layer.gameObject.AddComponent<VehicleStorage>();
            var list = storage.StorageList = Panel("List", layer, typeof(VehicleStorageList)).GetComponent<VehicleStorageList>();
            // The storage and its list both hold this same detail.
            var detail = Panel("Detail", layer, typeof(VehicleStorageDetail)).GetComponent<VehicleStorageDetail>();
            Set(storage, "storageDetail", detail);
            ButtonTo("ShopTab", list.transform, list.ShowShop);
            ButtonTo("StorageTab", list.transform, list.ShowStorage);
            Set(list, "root", Ui("Cards", list.transform).transform);
            Set(list, "cardPrefab", EngineHost.GetAsset<GameObject>("VehicleCard"));
            Set(list, "storageDetail", detail);

            Transform d = detail.transform;
            TextFields(detail, d, "vehicleName", "levelText", "speedText", "skillText", "gunCapText", "speedCapText", "durabilityText");
            // Each of the five buttons fills the field beside its object name, and none is wired
            // to a click.
            foreach ((string field, string name) in new[] { ("PreviewModelBtn", "PreviewModel"), ("PreviewGridBtn", "PreviewGrid"), ("trashcanBtn", "Trashcan"), ("chooseBtn", "Choose"), ("buyNowBtn", "BuyNow") })
                Set(detail, field, ButtonTo(name, d));
            // Find looks up a direct child by the name just used, so renaming a button in the
            // tuple means changing the matching Find. A missing name gives null and throws here.
            Hidden(d.Find("BuyNow").gameObject);
            Set(detail, "previewBtnText", Label("Text", d.Find("PreviewModel"), "MODEL"));
            Set(detail, "gridBtnText", Label("Text", d.Find("PreviewGrid"), "GRID"));
            // The loading object and the two tabs' on-states start hidden.
            foreach ((string field, string name) in new[] { ("loadingCycleObj", "Loading"), ("previewBtnOn", "PreviewOn"), ("gridBtnOn", "GridOn") })
                Set(detail, field, Hidden(Ui(name, d)));
            // The purchase button carries a BUILD label. The mask with the required level and the
            // gem area both start hidden.
            SwitchColor purchase = Switched("Purchase", d);
            Set(detail, "purchaseBtn", purchase.GetComponent<Button>());
            Set(detail, "switchColor", purchase);
            Set(detail, "BuildTextObj", Label("Build", purchase.transform, "BUILD").gameObject);
            GameObject mask = Hidden(Ui("PurchaseMask", d));
            Set(detail, "purchaseMask", mask);
            Set(detail, "requireLvText", Label("RequireLv", mask.transform));
            GameObject gems = Hidden(Ui("GemArea", d));
            Set(detail, "gemAreaObj", gems);
            Set(detail, "gemAmountText", Label("GemAmount", gems.transform));
            // Requirement rows go under Requirements/Items and use the RequireItem prefab that
            // RegisterCraftPrefabs builds.
            Set(detail, "requireItemRoot", Ui("Items", Ui("Requirements", d).transform).transform);
            Set(detail, "requireItemPrefab", EngineHost.GetAsset<GameObject>("RequireItem"));
            // The ortho root starts hidden and is given the OrthoIcon prefab registered below.
            Set(detail, "orthoRoot", Hidden(Ui("Orthos", d)).transform);
            Set(detail, "orthoPrefab", EngineHost.GetAsset<GameObject>("OrthoIcon"));
            // These grids are built with hitAreas false, so this preview's sides get no colliders;
            // the field name is equippableGird.
            Set(detail, "equippableGird", BuildGrids(d, false));
            Set(detail, "infoScrollRect", Ui<ScrollRect>("Info", d));
            Set(detail, "propertyRect", Ui("Properties", d, typeof(Image)).transform);
            // Guide builds the same redeem guide the crafting detail uses, and here it starts
            // hidden.
            GuideToHangar guide = Guide(d);
            Hidden(guide.gameObject);
            Set(detail, "guide", guide);

            // The sell confirmation goes on the detail's ResourceModalView property on a hidden
            // object, and its confirm and cancel buttons are stored without click listeners.
            var sell = detail.ResourceModalView = Hidden(Ui("SellModal", d)).AddComponent<ResourceModalView>();
            Set(sell, "itemsText", Label("Items", sell.transform));
            Set(sell, "confirmBtn", ButtonTo("Confirm", sell.transform));
            Set(sell, "cancelBtn", ButtonTo("Cancel", sell.transform));
        }

        /// <summary>The hangar's and the vehicle storage's prefabs: part views with their cells and bonus rows, inventory cells, vehicle cards.</summary>
        static void RegisterHangarPrefabs()
        {
            // These plain cells are only a RectTransform with an Image, so their builder adds
            // nothing.
            foreach (string cell in new[] { "PartGrid", "BuffGrid" })
                EngineHost.CreatePrefab(cell, root => { }, typeof(RectTransform), typeof(Image));
            // EnhancedInfo is registered before EnhancedAnim, whose builder fetches it as
            // infoPrefab. The tween is read off the root, so TweenPos must stay in the type list.
            EngineHost.CreatePrefab("EnhancedInfo", root =>
            {
                var info = root.GetComponent<EnhancedInfo>();
                Set(info, "tweenPos", root.GetComponent<TweenPos>());
                Set(info, "icon", Ui<Image>("Icon", root.transform));
                Set(info, "valueText", Label("Value", root.transform));
            }, typeof(RectTransform), typeof(EnhancedInfo), typeof(TweenPos));
            EngineHost.CreatePrefab("EnhancedAnim", root => Set(root.GetComponent<EnhancedAnim>(), "infoPrefab", EngineHost.GetAsset<GameObject>("EnhancedInfo")),
                typeof(RectTransform), typeof(EnhancedAnim));
            // The part view fetches PartGrid, BuffGrid and EnhancedAnim, all registered above, and
            // gets a separate child parent for each.
            EngineHost.CreatePrefab("PartView", root =>
            {
                var view = root.GetComponent<DraggingAttachment>();
                Set(view, "gridPrefab", EngineHost.GetAsset<GameObject>("PartGrid"));
                Set(view, "areaBuffPrefab", EngineHost.GetAsset<GameObject>("BuffGrid"));
                Set(view, "enhancedInfoPrefab", EngineHost.GetAsset<GameObject>("EnhancedAnim"));
                foreach ((string field, string name) in new[] { ("gridParent", "Grids"), ("buffParent", "Buff"), ("enhancedInfoParent", "EnhancedInfo") })
                    Set(view, field, Ui(name, root.transform).transform);
                // The ortho icon also carries a UIFXColorRGBControl. The level label sits inside
                // LevelTag, and the upgrade marker starts hidden.
                Set(view, "orthoIcon", Ui("Ortho", root.transform, typeof(Image), typeof(UIFXColorRGBControl)).GetComponent<Image>());
                Set(view, "lvText", Label("Level", Ui("LevelTag", root.transform).transform));
                Set(view, "upgradeIconObj", Hidden(Ui("Upgrade", root.transform)));
                Set(view, "tweenCGAlpha", root.GetComponent<TweenScale>());
            }, typeof(RectTransform), typeof(DraggingAttachment), typeof(CanvasGroup), typeof(TweenScale));
            // The inventory's part cell has no script of its own, only an icon, a level label and
            // a hidden selection.
            EngineHost.CreatePrefab("InventoryPart", root =>
            {
                Ui("Icon", root.transform, typeof(Image));
                Label("Level", root.transform);
                Hidden(Ui("Selection", root.transform, typeof(Image)));
            }, typeof(RectTransform), typeof(Image), typeof(Button));
            EngineHost.CreatePrefab("InventoryItem", root =>
            {
                // The item cell's button is its own root. Its two images are named after their
                // fields, and the selection image starts hidden.
                var cell = root.GetComponent<InventoryItem>();
                Set(cell, "button", root.GetComponent<Button>());
                foreach (string image in new[] { "blueSprint", "iconImage" }) Set(cell, image, Ui<Image>(image, root.transform));
                Set(cell, "selectImage", Hidden(Ui("Selection", root.transform, typeof(Image))).GetComponent<Image>());
                TextFields(cell, root.transform, "nameText", "amountText");
            }, typeof(RectTransform), typeof(Image), typeof(Button), typeof(InventoryItem));
            EngineHost.CreatePrefab("VehicleCard", root =>
            {
                // The promo child is hidden and given a VehiclePromo with title and time labels,
                // and the card holds it as promo.
                var card = root.GetComponent<VehicleItemCard>();
                var promo = Hidden(Ui("Promo", root.transform)).AddComponent<VehiclePromo>();
                TextFields(promo, promo.transform, "promoTitle", "promoTime");
                Set(card, "promo", promo);
                Set(card, "icon", Ui<Image>("Icon", root.transform));
                TextFields(card, root.transform, "vehicleNameText");
                // Level and Lock each supply an object field and a text field, and the text is a
                // child named Text.
                foreach ((string obj, string text, string name) in new[] { ("levelObject", "levelText", "Level"), ("lockObject", "unlockText", "Lock") })
                {
                    GameObject go = Ui(name, root.transform);
                    Set(card, obj, go);
                    Set(card, text, Label("Text", go.transform));
                }
                Set(card, "selectionObj", Hidden(Ui("Selection", root.transform)));
            }, typeof(RectTransform), typeof(Button), typeof(VehicleItemCard));
            // The vehicle storage detail fetches this prefab as orthoPrefab.
            EngineHost.CreatePrefab("OrthoIcon", root => Set(root.GetComponent<OrthoAttachment>(), "image", Ui<Image>("Image", root.transform)),
                typeof(RectTransform), typeof(OrthoAttachment));
        }
    }
}
