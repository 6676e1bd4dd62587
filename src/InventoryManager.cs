using System;
using System.Collections.Generic;
using System.Linq;
using Mech.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The hangar's inventory, of one kind at a time: the parts fitted on no vehicle, or the items (materials and
/// crates) in recycled InventoryItem cells. It lists when shown; InitCB is called once it is listed. A part's cell
/// dragged hands the drag to a view of the part on the parts layout, which fits it where it is dropped.
/// </summary>
public class InventoryManager : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    public enum InventoryType {
        Parts,
        Items
    }

    public Action InitCB;

    [SerializeField] private GameObject partCellPrefab;
    [SerializeField] private GameObject itemCellPrefab;
    [SerializeField] private Transform root;

    private InventoryType inventoryType;
    private int assignedItemId;
    private readonly Dictionary<EquippableAttachment, Transform> partCells = new Dictionary<EquippableAttachment, Transform>();
    private readonly List<InventoryItem> itemCells = new List<InventoryItem>();
    private Image selectionFrame;
    private DraggingAttachment draggedPart;

    void OnEnable() {
        List();
        InitCB?.Invoke();
    }

    public void KeepInventoryType(InventoryType type) {
        inventoryType = type;
    }

    /// <summary>The item whose detail opens when it is next listed.</summary>
    public void AssignItem(int itemId) {
        assignedItemId = itemId;
    }

    /// <summary>The parts tab.</summary>
    public void ShowParts() {
        KeepInventoryType(InventoryType.Parts);
        List();
    }

    /// <summary>The items tab.</summary>
    public void ShowItems() {
        KeepInventoryType(InventoryType.Items);
        List();
    }

    /// <summary>A part has been fitted or taken off: the parts listed follow.</summary>
    public void CheckEquippedPart(int playerPartId) {
        if (inventoryType == InventoryType.Parts)
            List();
    }

    /// <summary>An item's amount has changed: the cell showing it says so.</summary>
    public void UpdateItemAmount(int itemId, int amount) {
        foreach (InventoryItem cell in itemCells)
            if (cell.gameObject.activeSelf && cell.CheckItemAmount(itemId, amount))
                return;
    }

    /// <summary>One cell is marked selected at a time.</summary>
    public void SelectPartCard(Image selectionFrame) {
        if (this.selectionFrame != null)
            this.selectionFrame.gameObject.SetActive(false);
        this.selectionFrame = selectionFrame;
        selectionFrame.gameObject.SetActive(true);
    }

    /// <summary>A part's cell dragged: a view of the part on the layout, where the cell would be, is taken up instead; the prompted cell goes on.</summary>
    public void OnBeginDrag(PointerEventData eventData) {
        EquippableAttachment part = partCells.FirstOrDefault(x => x.Value.gameObject == eventData.pointerPress).Key;
        if (part == null)
            return;
        draggedPart = UIController.Instance.HangarScreen.PartsLayoutManager.AddPartView(part);
        Vector2 moved = eventData.position - eventData.pressPosition;
        draggedPart.transform.position = eventData.pointerPress.transform.position + new Vector3(moved.x, moved.y);
        draggedPart.OnPointerDown(eventData);
        draggedPart.OnBeginDrag(eventData);
        if (TutorialController.Instance != null)
            TutorialController.Instance.CallNext(eventData.pointerPress);
    }

    public void OnDrag(PointerEventData eventData) {
        if (draggedPart != null)
            draggedPart.OnDrag(eventData);
    }

    /// <summary>The view is fitted, or goes and the part stays listed; waiting for a battle it only warned, and goes.</summary>
    public void OnEndDrag(PointerEventData eventData) {
        if (draggedPart == null)
            return;
        draggedPart.OnEndDrag(eventData);
        if (PhotonNetwork.inRoom)
            Destroy(draggedPart.gameObject);
        draggedPart = null;
    }

    /// <summary>The cell of a mod listed, or null.</summary>
    public Transform GetModAttachment() => GetPartCell(x => x is AttachmentEnhancer);

    public Transform GetShieldAttachment() => GetPartCell(x => !(x is WeaponAttachment) && !(x is AttachmentEnhancer));

    public Transform GetWeaponAttachment(int attachmentId) => GetPartCell(x => x is WeaponAttachment && x.Id == attachmentId);

    Transform GetPartCell(Func<EquippableAttachment, bool> match) => partCells.FirstOrDefault(x => match(x.Key)).Value;

    void List() {
        foreach (Transform cell in partCells.Values)
            Destroy(cell.gameObject);
        partCells.Clear();
        foreach (InventoryItem cell in itemCells)
            cell.gameObject.SetActive(false);

        if (inventoryType == InventoryType.Parts) {
            var fitted = GameMain.Instance.Player.Mechs.Values.SelectMany(x => x.EquippedAttachments.Values).SelectMany(x => x);
            foreach (EquippableAttachment part in GameMain.Instance.Player.InventoryParts.Except(fitted))
                partCells[part] = NewPartCell(part);
            return;
        }

        List<Item> items = GameMain.Instance.Player.Items;
        for (int i = 0; i < items.Count; i++) {
            if (i >= itemCells.Count)
                itemCells.Add(Instantiate(itemCellPrefab, root).GetComponent<InventoryItem>());
            itemCells[i].ScrollCellContent(items[i]);
            itemCells[i].SetupRarityColor();
            if (items[i].ID == assignedItemId)
                itemCells[i].ShowItemDetail();
        }
        assignedItemId = 0;
    }

    /// <summary>A part's cell: its icon and level; a tap selects it and shows its detail.</summary>
    Transform NewPartCell(EquippableAttachment part) {
        Transform cell = Instantiate(partCellPrefab, root).transform;
        cell.Find("Icon").GetComponent<Image>().sprite = UIController.Instance.GetEquipmentSprite(part.Model);
        cell.Find("Level").GetComponent<Text>().text = part.Level.ToString();
        Image frame = cell.Find("Selection").GetComponent<Image>();
        cell.GetComponent<Button>().onClick.AddListener(() => {
            SelectPartCard(frame);
            UIController.Instance.HangarScreen.ItemDetailPanel.Init(part);
        });
        return cell;
    }
}
