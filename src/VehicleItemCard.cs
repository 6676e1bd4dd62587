/*
 * Drives one card in the vehicle list, filled from either a shop offer or a vehicle the player
 * owns. A shop offer builds a PlayerMech from the offer's mech and part list, may show a level
 * lock, and starts or hides the VehiclePromo countdown. An owned vehicle shows its level and hides
 * the promo. Both setup paths clear the highlight and rewire the button, so one card can be reused
 * for either kind.
 */
using System.Collections.Generic;
using Mech.Data;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class VehicleItemCard : MonoBehaviour
{
    [SerializeField] private VehiclePromo promo = default;

    [SerializeField] private Image icon = default;

    [SerializeField] private Text vehicleNameText = default;
    [SerializeField] private Text levelText = default;
    [SerializeField] private Text unlockText = default;

    [SerializeField] private GameObject levelObject = default;
    [SerializeField] private GameObject lockObject = default;
    [SerializeField] private GameObject selectionObj = default;

    /// <summary>
    /// Filled with LevelLimit, so an unlock level of 5 reads UNLOCK AT LEVEL 5.
    /// </summary>
    private string unlockFormat = "UNLOCK AT LEVEL {0}";

    private VehicleShopData shopData;
    private Button button;

    public PlayerMech PlayerMech { get; private set; }

    public VehicleShopData VehicleShopData { get; private set; }
    public int LevelLimit { get; private set; }

    public void InitShopItemCard(VehicleShopData data) {
        // Clears any highlight left from an earlier use of this card.
        SelectItem(false);

        this.shopData = data;
        // LevelLimit has to be set before SetupState, which compares it with the player's level to
        // decide the lock.
        this.LevelLimit = data.UnlockLv;
        this.VehicleShopData = data;
        this.SetupState(true);
        var mechData = new VehicleDataAssetCreateRequest(
            data.MechId).CreatedAsset;
        this.SetupPlayerMech(data, mechData);
        this.vehicleNameText.text = mechData.Name;
        this.icon.sprite =
            UIController.Instance.GetStorageIcon(data.MechSetId);
        // A zero or negative time closes the promo, so a card reused from an earlier offer does
        // not keep its title and countdown.
        if (data.PromoTimeLeft <= 0) {
            this.promo.ClosePromo();
            return;
        }

        this.promo.Init(data.PromoTitle, data.PromoTimeLeft);
    }

    public void InitStorageItemCard(PlayerMech playerMech) {
        SelectItem(false);
        this.SetupState(false);

        this.VehicleShopData = null;
        this.PlayerMech = playerMech;
        // SetupState has already run with isShop false, so this value plays no part in the lock
        // overlay.
        this.LevelLimit = 1;
        var mechData = new VehicleDataAssetCreateRequest(
            playerMech.Vehicle.Id).CreatedAsset;
        this.vehicleNameText.text = mechData.Name;
        this.levelText.text = playerMech.Vehicle.Level.ToString();
        this.icon.sprite =
            UIController.Instance.GetStorageIcon(playerMech.Vehicle.Id);
    }

    public void SelectItem(bool isSelect) {
        selectionObj.SetActive(isSelect);
    }

    /// <summary>
    /// Groups the offer's parts by grid side into PlayerMech.EquippedAttachments and creates a list
    /// the first time a side appears. Two parts on one side and a third on another side give lists
    /// of two and one. Each new attachment carries its side and grid.
    /// </summary>
    private void SetupPlayerMech(VehicleShopData data, MechVehicle vehicle) {
        this.PlayerMech = new PlayerMech();
        this.PlayerMech.Vehicle = vehicle;
        for (int i = 0; i < data.Parts.Length; i++) {
            var gridSide = data.Parts[i].GridSide;
            var gridAxis = data.Parts[i].GridAxis;
            var attachment = new EquippableAttachmentDataAssetCreateRequest
                (data.Parts[i].PartId).CreatedAsset;
            attachment.EquippedSide = gridSide;
            attachment.EquippedGrid = gridAxis;

            if (!this.PlayerMech.EquippedAttachments.ContainsKey(gridSide)) {
                this.PlayerMech.EquippedAttachments
                    [gridSide] = new List<EquippableAttachment>();
            }

            this.PlayerMech.EquippedAttachments
                [gridSide].Add(attachment);
        }
    }

    private void SetupState(bool isShop) {
        // The Button is fetched once and cached. Listeners are removed before one is added, so a
        // reused card does not call OnClickItemCard several times per click.
        if (this.button == null) {
            this.button = this.gameObject.GetComponent<Button>();
        }
        this.button.onClick.RemoveAllListeners();

        if (!isShop) {
            this.promo.ClosePromo();
        }

        // Only shop cards can lock. With the player at level 3 and LevelLimit 5, the overlay shows
        // and the level display is hidden.
        var isLockedByLvl = isShop &&
                            GameMain.Instance.Player.Level < this.LevelLimit;
        this.lockObject.SetActive(isLockedByLvl);
        if (isLockedByLvl) {
            this.unlockText.text = string.Format(unlockFormat, this.LevelLimit);
        }
        this.levelObject.SetActive(!isShop);

        this.button.onClick.AddListener(this.OnClickItemCard);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Unlike the lock overlay, which always compares levels, this returns true whenever LockByLvl
    /// is false. It reads VehicleShopData, which only InitShopItemCard sets; InitStorageItemCard
    /// clears it to null.
    /// </summary>
    public bool CanPurchase() {
        if (!this.VehicleShopData.LockByLvl) {
            return true;
        }

        return GameMain.Instance.Player.Level >= this.LevelLimit;
    }

    private void OnClickItemCard() {
        UIController.Instance.VehicleStorage
            .StorageList.SelectItemCard(this);

        // The tutorial only advances while a TutorialController instance exists.
        if (TutorialController.Instance != null) {
            TutorialController.Instance.CallNext(gameObject);
        }
    }
}
