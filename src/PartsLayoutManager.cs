using System;
using System.Collections.Generic;
using System.Linq;
using Mech.Data;
using UnityEngine;

/// <summary>The hangar's layout of the current vehicle's sides; InitCB is called once it is built.</summary>
public class PartsLayoutManager : MonoBehaviour
{
    public Action InitCB;

    [SerializeField] private EquippableGridControl gridControl;
    [SerializeField] private CanvasGroup equippedAttachmentCanvasGroup;

    public bool IsPreviewVehicle { get; private set; }

    PlayerMech Mech => GameMain.Instance.Player.Mechs[UIController.Instance.VehicleId];

    public void Init()
    {
        gridControl.SetupGrid(Mech);
        InitCB?.Invoke();
    }

    public void ClickClosePreviewBtn()
    {
        IsPreviewVehicle = false;
    }

    public void EnableEquippedAttachmentCanvasGroup(bool enable)
    {
        equippedAttachmentCanvasGroup.interactable = enable;
        equippedAttachmentCanvasGroup.blocksRaycasts = enable;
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
}
