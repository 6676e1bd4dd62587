/*
 * Fills the list with one card per shop vehicle, or one per mech the player owns, then selects the
 * first card so the detail panel shows it. Each Init clears the old cards and the detail first.
 * The shop branch fills the list later, inside the server callback; the storage branch fills it at
 * once. Both branches end in Ready, which does the selection and calls onDone.
 */
using System;
using System.Collections.Generic;
using Mech.Data;
using UnityEngine;

/// <summary>The vehicle list: the shop's vehicles or the player's own, one card each; the selected card shows in the detail.</summary>
public class VehicleStorageList : MonoBehaviour {
    [SerializeField] private GameObject cardPrefab;
    [SerializeField] private Transform root;
    [SerializeField] private VehicleStorageDetail storageDetail;

    private readonly List<VehicleItemCard> cards = new List<VehicleItemCard>();

    void Awake() {
        storageDetail.SellCompletedEvent += ShowStorage;
    }

    /// <summary>The shop tab.</summary>
    public void ShowShop() {
        Init(VehicleStorage.VehicleListType.Shop, null);
    }

    /// <summary>The storage tab; the list is listed again after a sale.</summary>
    public void ShowStorage() {
        Init(VehicleStorage.VehicleListType.Storage, null);
    }

    public void Init(VehicleStorage.VehicleListType type, Action onDone) {
        Clear();
        storageDetail.SetDetailState(type);
        if (type == VehicleStorage.VehicleListType.Shop) {
            GameSparksManager.Instance.GetVehicleShopList(datas => {
                // A null answer from the server is treated as an empty list, so Ready still runs
                // and onDone is still called.
                foreach (VehicleShopData data in datas ?? new VehicleShopData[0])
                    NewCard().InitShopItemCard(data);
                Ready(onDone);
            });
            return;
        }

        foreach (PlayerMech mech in GameMain.Instance.Player.Mechs.Values)
            NewCard().InitStorageItemCard(mech);
        Ready(onDone);
    }

    public void Clear() {
        foreach (VehicleItemCard card in cards)
            Destroy(card.gameObject);
        cards.Clear();
        storageDetail.ClearDetail();
    }

    /// <summary>The card at that place in the list, or null.</summary>
    public VehicleItemCard GetItemCard(int index) {
        return index < cards.Count ? cards[index] : null;
    }

    public void SelectItemCard(VehicleItemCard card) {
        foreach (VehicleItemCard c in cards)
            c.SelectItem(c == card);
        storageDetail.SetDetail(card);
    }

    VehicleItemCard NewCard() {
        // The card is parented under root and tracked in cards, so Clear can destroy it later.
        VehicleItemCard card = Instantiate(cardPrefab, root).GetComponent<VehicleItemCard>();
        cards.Add(card);
        return card;
    }

    void Ready(Action onDone) {
        // With no cards, the detail is set to null; onDone runs in both cases, after the
        // selection.
        if (cards.Count > 0)
            SelectItemCard(cards[0]);
        else
            storageDetail.SetDetail(null);
        onDone?.Invoke();
    }
}
