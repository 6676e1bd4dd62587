/*
 * Shows one inventory item as a recycled cell in a scrolling list, with its icon, name and amount;
 * crates also get a blueprint marker and a rarity-tinted background. ScrollCellContent fills the
 * cell from the list's data, using the crate's own sprite for crates and otherwise the materials
 * icon keyed by ID. Clicking the cell opens the material detail panel for the held item, and
 * CheckItemAmount lets callers update the amount on the cell holding a given ID.
 */
using GameSparks.Api.Responses;
using Mech.Data;
using static TurboSquad.Constants;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

public class InventoryItem : LoopItemBase {
    [SerializeField] private Image blueSprint;
    [SerializeField] private Image iconImage;
    [SerializeField] private Image selectImage;
    [SerializeField] private Text nameText;
    [SerializeField] private Text amountText;
    [SerializeField] private Button button;
    /// <summary>
    /// Id of the item last shown; CheckItemAmount matches against it.
    /// </summary>
    public int Id { get; private set; }
    private Crate crate;
    private EquippableAttachment attachment;
    private Item currentItem;

    private Color defaultColor       = new Color(0.53f, 0.51f, 0.6f, 1f);
    private Image rarityBg;
    private string OpenPanelName        = "MaterialDetail";
    private string ClosePanelName       = "PartsLayout";
    /// <summary>
    /// Rich text puts a smaller X before a larger amount.
    /// </summary>
    private string amountFormat     = "<size=28>X </size><size=36>{0}</size>";

    private void Start() {
        button.onClick.AddListener(ShowItemDetail);
    }

    public void Init(Item item) {
        Id = item.ID;

        blueSprint.gameObject.SetActive(item is Crate);
        currentItem = item;
        iconImage.sprite = UIController.Instance.GetMaterialsIcon(item.ID.ToString());
        nameText.text    = item.Name;
        amountText.text  = string.Format(amountFormat, item.Amount.ToString());
        gameObject.SetActive(true);
    }

    public override void ScrollCellContent(object objectsToFill) {
        var item = (Item) objectsToFill;

        if (item is Crate) {
            var crate = (Crate) item;
            Init(item, crate.GetSprite());
        } else {
            Init(item);
        }
    }

    public void Init(Item item, Sprite icon) {
        Id = item.ID;

        blueSprint.gameObject.SetActive(item is Crate);
        currentItem = item;
        iconImage.sprite = icon;
        nameText.text    = item.Name;
        amountText.text  = string.Format(amountFormat, item.Amount.ToString());
        gameObject.SetActive(true);
    }

    public void SetupRarityColor() {
        if (rarityBg == null) rarityBg = GetComponent<Image>();

        // Non-crates and crates without rewards use the default colour; otherwise the first reward
        // decides.
        if (!(currentItem is Crate)) {
            rarityBg.color = defaultColor;
            return;
        }

        crate = (Crate) currentItem;

        if (crate.Rewards == null || crate.Rewards.Length == 0) {
            rarityBg.color = defaultColor;
            return;
        }

        int crid = crate.Rewards[0].RewardId;

        // Reward IDs strictly between 20000 and 40000 are built into an attachment, and its level
        // picks the colour, so level 3 uses EnhancerRarityColor[2]. Other IDs use the first entry.
        if (crid > 20000 && crid < 40000) {
            attachment     = new Util.EquippableAttachmentDataAssetCreateRequest(crid, false).CreatedAsset;
            rarityBg.color = RarityColor.EnhancerRarityColor[attachment.Level - 1];
        } else {
            rarityBg.color = RarityColor.EnhancerRarityColor[0];
        }
    }

    public bool CheckItemAmount(int id, int amount) {
        // Returns false without changes when the cell holds a different item.
        if (Id != id) return false;

        amountText.text = string.Format(amountFormat, amount.ToString());
        return true;
    }

    public void ShowItemDetail() {
        if (currentItem == null) {
            Debug.LogWarning("item is null");
            return;
        }
        // The detail panel is shown and the parts layout hidden before the card is marked selected
        // and the detail filled from the held item.
        uGUIManager.instance.SetPanelStateInst(OpenPanelName, PanelState.Show, true, false, false);
        uGUIManager.instance.SetPanelStateInst(ClosePanelName, PanelState.Hide, true, false, true); // close showAll
        UIController.Instance.HangarScreen.InventoryManager.SelectPartCard(selectImage);
        UIController.Instance.HangarScreen.MaterialDetailPanel.Init(currentItem);
    }
}
