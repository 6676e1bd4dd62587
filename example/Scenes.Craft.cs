/*
 * Builds the crafting screen, the store's controller, the per-model preview positions and the
 * hangar's crate view, and registers the prefabs these views fetch. Prefab fetches an asset by
 * name, and BuildCraft asks for the same names that RegisterCraftPrefabs registers, such as
 * CraftItem and CrateItem. BuildCraft reaches into the hangar by path to hang the crate view on
 * its MaterialDetail panel, so BuildHangar has to build that panel on the same canvas first. Guide
 * and Desc are shared pieces: the redeem guide goes into both the crafting detail and the vehicle
 * storage detail.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using TurboSquad;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        static GameObject Prefab(string name) => EngineHost.GetAsset<GameObject>(name);

        /// <summary>A button with an image that its SwitchColor tints.</summary>
        static SwitchColor Switched(string name, Transform parent)
        {
            // The Image sits on the same object, so SwitchColor tints the button's own graphic.
            // The SwitchColor is returned, and its Button is reached through GetComponent.
            GameObject go = Ui(name, parent, typeof(Button), typeof(Image), typeof(SwitchColor));
            return Set(go.GetComponent<SwitchColor>(), "target", go.GetComponent<Image>());
        }

        static GameObject Hidden(GameObject go)
        {
            // It returns the object it hid, so a creation call can be wrapped inline.
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// The crafting screen (its panels the list and the detail), the store, the preview positions per model, and the
        /// crate view inside the hangar's material detail.
        /// </summary>
        static void BuildCraft(Transform canvas)
        {
            Add("IAPController", null, typeof(IAPController));
            var view = Tagged<CraftingView>(UIController.CraftScreen.ScreenTag, "Craft", canvas);
            // The list is stored on the view's CraftItemList property and is given the detail
            // below by name.
            var list = view.CraftItemList = Panel("CraftList", view.transform, typeof(CraftItemList)).GetComponent<CraftItemList>();
            var detail = Panel("CraftDetail", view.transform, typeof(CraftItemDetail)).GetComponent<CraftItemDetail>();
            Set(list, "craftItemDetail", detail);
            Set(list, "typePrefab", Prefab("CraftItemType"));
            Set(list, "itemPrefab", Prefab("CraftItem"));
            var scroll = Ui<ScrollRect>("List", list.transform);
            Set(list, "scrollRect", scroll);
            Set(list, "listRoot", Ui("Content", scroll.transform).transform);
            // Each filter word yields fields such as weaponFilter and weaponBtnColor, plus a
            // FilterType parsed from the same word. Enum.Parse throws if FilterType has no member
            // spelled exactly Weapon, Armor or Mod.
            foreach (string filter in new[] { "Weapon", "Armor", "Mod" })
            {
                SwitchColor button = Switched(filter, list.transform);
                Set(list, filter.ToLower() + "Filter", button.GetComponent<Button>());
                Set(list, filter.ToLower() + "BtnColor", button);
                var type = button.gameObject.AddComponent<CraftFilterTypeButton>();
                Set(type, "filterType", System.Enum.Parse<CraftingView.FilterType>(filter));
                Set(type, "button", button.GetComponent<Button>());
            }
            // Passing true includes inactive children, so all three filter buttons just added are
            // collected in hierarchy order.
            Set(list, "filterBtns", list.GetComponentsInChildren<CraftFilterTypeButton>(true));

            Transform d = detail.transform;
            GameObject stats = Ui("Stats", d);
            Set(detail, "statsObject", stats);
            Set(detail, "listRoot", Ui("Rows", stats.transform).transform);
            // Each detail field receives the prefab named beside it; CraftDescRow and
            // CraftMaterialRow are among those RegisterCraftPrefabs builds.
            foreach ((string field, string prefab) in new[] { ("descStatPrefab", "CraftDescRow"), ("basicStatPrefab", "StatRow"),
                ("basicDoubleStatPrefab", "DoubleStatRow"), ("enhanceStatPrefab", "EnhanceStatRow"), ("requirePrefab", "CraftMaterialRow") })
                Set(detail, field, Prefab(prefab));
            // For Stat this sets statButton, statOn and statText, where statText is a label
            // reading STAT; Preview fills the matching preview fields.
            foreach (string tab in new[] { "Stat", "Preview" })
            {
                Button button = Ui<Button>(tab, d);
                Set(detail, tab.ToLower() + "Button", button);
                Set(detail, tab.ToLower() + "On", Ui("On", button.transform));
                Set(detail, tab.ToLower() + "Text", Label("Label", button.transform, tab.ToUpper()));
            }
            Set(detail, "requireRoot", Ui("Requirements", d).transform);
            // The craft button holds its own CRAFT label and a Limit child that carries the level
            // requirement text.
            SwitchColor craft = Switched("Craft", d);
            Set(detail, "craftButton", craft.GetComponent<Button>());
            Set(detail, "switchBtnColor", craft);
            Set(detail, "buildBtnLabel", Label("Label", craft.transform, "CRAFT").gameObject);
            GameObject limit = Ui("Limit", craft.transform);
            Set(detail, "craftLimit", limit);
            Set(detail, "requireLvText", Label("Level", limit.transform));
            // The buy-now button and the gem area start hidden, while the NOT AVAILABLE warning is
            // left as built.
            Set(detail, "buyNowBtn", Hidden(Ui("BuyNow", d, typeof(Button))).GetComponent<Button>());
            GameObject gems = Hidden(Ui("GemArea", d));
            Set(detail, "gemAreaObj", gems);
            Set(detail, "gemAmountText", Label("Amount", gems.transform));
            Set(detail, "warningMsgObj", Label("Warning", d, "NOT AVAILABLE").gameObject);
            Set(detail, "guide", Guide(d));

            // Where the preview root and the model sit, per model: farther back for larger parts.
            var locate = Add("CraftPreviewLocate", null, typeof(CraftPreviewLocateData)).GetComponent<CraftPreviewLocateData>();
            // Every attachment data entry is keyed by its Model string, so a second entry with the
            // same model, or one without Model, makes ToDictionary throw. With 3 grids the root's
            // z is -483 - 40*3 = -603. An entry with no Grids array fails at Count.
            Set(locate, "locateData", Data(Constants.Asset.AttachmentDataFolder).Properties().ToDictionary(p => (string)p.Value["Model"], p => new LocateData
            {
                RootPosition = new LocatePosition(-16f, 247f, -483f - 40f * ((JArray)p.Value["Grids"]).Count),
                ModelPosition = new LocatePosition(0f, -10f, 0f)
            }));

            // The crate view: its reward tiles and their detail, and the opening panel beside it.
            Transform material = canvas.Find("Hangar/MaterialDetail");
            // Transform.Find returns null if Hangar/MaterialDetail does not exist under this
            // canvas, and the MaterialDetailPanel lookup on the next line then throws. The crate
            // view is added to that panel hidden and wired into it as crateDetail.
            var crate = Hidden(Ui("CrateDetail", material, typeof(CrateDetail))).GetComponent<CrateDetail>();
            Set(material.GetComponent<MaterialDetailPanel>(), "crateDetail", crate);
            var rewards = Ui<ScrollRect>("Rewards", crate.transform);
            Set(crate, "scroll", rewards);
            Set(crate, "root", Ui("Content", rewards.transform).transform);
            Set(crate, "prefab", Prefab("CrateItem"));
            // The reward's own detail starts hidden inside the crate view, and Desc gives it a
            // description label.
            var part = Hidden(Ui("ItemDetail", crate.transform, typeof(CrateItemDetail))).GetComponent<CrateItemDetail>();
            Set(part, "nameText", Label("Name", part.transform));
            Set(part, "icon", Ui<Image>("Icon", part.transform));
            Set(part, "grid", Ui<Image>("Grid", part.transform));
            Set(part, "description", Desc(Ui<ItemDetailDesc>("Desc", part.transform)));
            Set(crate, "itemDetail", part);
            // The opening panel is a sibling of the crate view under MaterialDetail, yet the crate
            // view holds it along with its icon, amount label and Open button.
            GameObject open = Hidden(Ui("CrateOpen", material));
            Set(crate, "craftPanel", open);
            Set(crate, "icon", Ui<Image>("Icon", open.transform));
            Set(crate, "amount", Label("Amount", open.transform));
            Set(crate, "openCrateBtn", Switched("Open", open.transform).GetComponent<Button>());
            Set(crate, "defaultIcon", new Sprite("Mat_blueprint"));
        }

        /// <summary>The redeem guide: the item's icon, amount and message, and the button to the hangar.</summary>
        static GuideToHangar Guide(Transform parent)
        {
            // TextFields names both labels after their fields, amountText and messageText, and the
            // Go button calls the guide's own OpenHangar.
            var guide = Ui<GuideToHangar>("Guide", parent);
            Set(guide, "icon", Ui<Image>("Icon", guide.transform));
            TextFields(guide, guide.transform, "amountText", "messageText");
            ButtonTo("Go", guide.transform, guide.OpenHangar);
            return guide;
        }

        /// <summary>
        /// It adds a Text label as descText and returns the row so it can be used inline. Both the
        /// CraftDescRow prefab and the crate's item detail use it.
        /// </summary>
        static ItemDetailDesc Desc(ItemDetailDesc row) => Set(row, "descText", Label("Text", row.transform));

        /// <summary>The crafting list's entry and header, the description and requirement rows, the crate's reward tile.</summary>
        static void RegisterCraftPrefabs()
        {
            // Each builder reads its script off root, so that script must stay in the type list
            // after the lambda. The children are then created and wired by name.
            EngineHost.CreatePrefab("CraftItem", root =>
            {
                var item = root.GetComponent<CraftItem>();
                // The three images each get one child, with the field and object names paired in
                // the tuples.
                foreach ((string field, string name) in new[] { ("icon", "Icon"), ("gridIcon", "Grid"), ("background", "Background") })
                    Set(item, field, Ui<Image>(name, root.transform));
                // The selection frame starts hidden, and the lock object keeps its level text as a
                // child.
                Set(item, "selectedFrameObj", Hidden(Ui("Selected", root.transform)));
                Set(item, "nameText", Label("Name", root.transform));
                Set(item, "ownText", Label("Own", root.transform));
                GameObject locked = Ui("Lock", root.transform);
                Set(item, "lockObj", locked);
                Set(item, "lockText", Label("Level", locked.transform));
            }, typeof(RectTransform), typeof(Image), typeof(Button), typeof(CraftItem));
            EngineHost.CreatePrefab("CraftItemType", root =>
            {
                Set(root.GetComponent<CraftItemType>(), "icon", Ui<Image>("Icon", root.transform));
                Set(root.GetComponent<CraftItemType>(), "nameText", Label("Name", root.transform));
            }, typeof(RectTransform), typeof(CraftItemType));
            EngineHost.CreatePrefab("CraftDescRow", root => Desc(root.GetComponent<ItemDetailDesc>()), typeof(RectTransform), typeof(ItemDetailDesc));
            // CraftMaterialRow and RequireItem share one builder. The crafting detail uses the
            // first for its requirements, and the vehicle storage detail uses the second.
            foreach (string name in new[] { "CraftMaterialRow", "RequireItem" })
                EngineHost.CreatePrefab(name, root =>
                {
                    Set(root.GetComponent<MaterialItem>(), "icon", Ui<Image>("Icon", root.transform));
                    Set(root.GetComponent<MaterialItem>(), "amountText", Label("Amount", root.transform));
                }, typeof(RectTransform), typeof(MaterialItem));
            // This is the crate's reward tile, made of four images and a Mod object; BuildCraft
            // fetches it as the crate view's prefab.
            EngineHost.CreatePrefab("CrateItem", root =>
            {
                var item = root.GetComponent<CrateItem>();
                foreach ((string field, string name) in new[] { ("icon", "Icon"), ("grid", "Grid"), ("rarityBg", "RarityBg"), ("selection", "Selection") })
                    Set(item, field, Ui<Image>(name, root.transform));
                Set(item, "modObj", Ui("Mod", root.transform));
            }, typeof(RectTransform), typeof(Button), typeof(CrateItem));
        }
    }
}
