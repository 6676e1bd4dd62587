using System;
using System.Collections.Generic;
using System.Linq;
using DraraVan;
using Mech.Data;
using TurboSquad;
using UnityEngine;
using static TurboSquad.Constants;

/// <summary>
/// The hangar's layout of the current vehicle: the four sides' grids and a view of every fitted part on them;
/// parts are taken off and fitted as they are dragged. InitCB is called once the layout is built.
/// </summary>
public class PartsLayoutManager : MonoBehaviour
{
    public Action InitCB;

    [SerializeField] private EquippableGridControl gridControl;
    [SerializeField] private CanvasGroup equippedAttachmentCanvasGroup;
    [SerializeField] private GameObject partViewPrefab;

    /// <summary>The views of the fitted parts by PlayerPartId.</summary>
    private readonly Dictionary<int, DraggingAttachment> views = new Dictionary<int, DraggingAttachment>();
    private DraggingAttachment selectedPart;
    private GameObject previewModel;

    public bool IsPreviewVehicle { get; private set; }

    PlayerMech Mech => GameMain.Instance.Player.Mechs[UIController.Instance.VehicleId];

    void OnDisable()
    {
        if (IsPreviewVehicle)
            ClickClosePreviewBtn();
    }

    /// <summary>Builds the grids of the current vehicle and a view of each part fitted on it.</summary>
    public void Init()
    {
        gridControl.SetupGrid(Mech);
        foreach (DraggingAttachment view in views.Values)
            if (view != null) Destroy(view.gameObject);
        views.Clear();
        foreach (EquippableAttachment part in Mech.EquippedAttachments.Values.SelectMany(x => x))
            AddPartView(part).transform.position = gridControl.GetEquippableGrid(part.EquippedSide).GetEquippedPositionByGridAxis(part.EquippedGrid);
        CalculateMech();
        InitCB?.Invoke();
    }

    /// <summary>A view of the part on the layout: a fitted part's, or an inventory part's that takes over the drag of its cell.</summary>
    public DraggingAttachment AddPartView(EquippableAttachment part)
    {
        var view = Instantiate(partViewPrefab, equippedAttachmentCanvasGroup.transform).GetComponent<DraggingAttachment>();
        view.name = part.Name;
        view.SetAttachment(part, UIController.Instance.GetOrthoSprite(part.Model), false);
        return views[part.PlayerPartId] = view;
    }

    /// <summary>The preview button: the vehicle model with its parts instead of the layout.</summary>
    public void ClickPreviewBtn()
    {
        if (IsPreviewVehicle)
            return;
        IsPreviewVehicle = true;
        gridControl.Close();
        equippedAttachmentCanvasGroup.gameObject.SetActive(false);
        UIController.Instance.Enable3DRoot(UIController.Mech3DRootEnum.Hangar);
        Transform root = GameObject.FindWithTag(HangarScreen.HangarMechPreview.PreviewTag).transform.Find(HangarScreen.HangarMechPreview.MechRootPath);
        previewModel = Instantiate(VehiclePool.Instance.Pool[Mech.Vehicle.Model], root);
        previewModel.SetActive(true);
        UIController.Instance.SetupMechAttachment(Mech, previewModel.GetComponent<MechArmsSetup>());
    }

    public void ClickClosePreviewBtn()
    {
        IsPreviewVehicle = false;
        Destroy(previewModel);
        UIController.Instance.Enable3DRoot(UIController.Mech3DRootEnum.None);
        gridControl.gameObject.SetActive(true);
        equippedAttachmentCanvasGroup.gameObject.SetActive(true);
    }

    public void EnableEquippedAttachmentCanvasGroup(bool enable)
    {
        equippedAttachmentCanvasGroup.interactable = enable;
        equippedAttachmentCanvasGroup.blocksRaycasts = enable;
    }

    /// <summary>An enhancer tapped: its buff area and the bonuses of the parts it boosts show, until cancelled.</summary>
    public void SelectPart(DraggingAttachment part)
    {
        CancelPart();
        selectedPart = part;
        part.EnableAreaBuff(true);
        part.EnableEnhancedInfo(true);
    }

    public void CancelPart()
    {
        if (selectedPart != null)
        {
            selectedPart.EnableAreaBuff(false);
            selectedPart.EnableEnhancedInfo(false);
        }
        selectedPart = null;
    }

    /// <summary>A part taken up from the side: it is off the vehicle here, and the cells where it fits show.</summary>
    public void UnEquip(EquipSide side, EquippableAttachment part)
    {
        GameMain.Instance.Player.Equip(Mech, part, EquipSide.None, Attachment.UnequipAxis);
        CalculateMech();
        DisplayAllPartsLayout(true, part);
    }

    /// <summary>
    /// Fits the dropped part at the cell of the side nearest to its view, on the server; onEquipped gets the
    /// cell's position, or Vector3.zero when the part could not be fitted.
    /// </summary>
    public void Equip(EquipSide side, PotentialEquippableGrids grids, RectTransform view, EquippableAttachment part, Action<Vector3> onEquipped)
    {
        EquippableGrids sideGrids = gridControl.GetEquippableGrid(side);
        GridAxis axis = sideGrids.GetShortestGridAxis(grids, view.position);
        if (!axis.Equals(Attachment.UnequipAxis))
            GameSparksManager.Instance.UpdAttachment(part.PlayerPartId, Mech.Vehicle.PlayerPartId, side, axis);
        DisplayAllPartsLayout(false, null);
        CalculateMech();
        UIController.Instance.HangarScreen.InventoryManager.CheckEquippedPart(part.PlayerPartId);

        if (part.EquippedSide != side)
        {
            onEquipped(Vector3.zero);
            return;
        }
        if (TutorialController.Instance != null)
            TutorialController.Instance.CallNext(sideGrids.GetGridTransformByGridAxis(axis).gameObject);
        onEquipped(sideGrids.GetEquippedPositionByGridAxis(axis));
    }

    /// <summary>Shows, on every side, where the part fits; or hides that again.</summary>
    public void DisplayAllPartsLayout(bool show, EquippableAttachment part)
    {
        foreach (EquipSide side in Mech.Vehicle.EquippableGrids.Keys)
        {
            EquippableGrids grids = gridControl.GetEquippableGrid(side);
            if (show)
                grids.ShowEquippable(Mech.GetPotentialEquippableGrids(side, part));
            else
                grids.HideEquippable();
        }
    }

    /// <summary>The side whose grids are on that object, or None.</summary>
    public EquipSide GetSide(GameObject gridsObj)
    {
        return Mech.Vehicle.EquippableGrids.Keys.FirstOrDefault(side => gridControl.GetEquippableGrid(side).gameObject == gridsObj);
    }

    /// <summary>The view of the fitted part, or null.</summary>
    public Transform GetEquippedTransform(int playerPartId)
    {
        return views.TryGetValue(playerPartId, out DraggingAttachment view) && view != null ? view.transform : null;
    }

    /// <summary>The cell of the fitted weapon of that data id, or null.</summary>
    public Transform GetEquippedWeaponGrid(int attachmentId)
    {
        foreach (KeyValuePair<EquipSide, List<EquippableAttachment>> side in Mech.EquippedAttachments)
        {
            EquippableAttachment part = side.Value.FirstOrDefault(x => x.Id == attachmentId && x is WeaponAttachment);
            if (part != null)
                return GetEquipModGridPos(side.Key, part.EquippedGrid);
        }
        return null;
    }

    public Transform GetEquipModGridPos(EquipSide side, GridAxis grid)
    {
        return gridControl.GetEquippableGrid(side).GetGridTransformByGridAxis(grid);
    }

    /// <summary>Which part covers each cell, the enhancers' bonuses and the gun capacity after a change.</summary>
    void CalculateMech()
    {
        Mech.CalculateFullMapGrids();
        foreach (EquipSide side in Mech.Vehicle.EquippableGrids.Keys)
            Mech.CalculateEnhancements(side);
        UIController.Instance.TopBarController.GunCapControl.SetGunCapReady((int)Mech.Vehicle.AttachmentsEnergy, Mech.Vehicle.AttachmentsEnergy >= Mech.Vehicle.GunCap);
    }
}
