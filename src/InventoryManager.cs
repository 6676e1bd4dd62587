using System;
using UnityEngine;

/// <summary>The hangar's inventory of parts and items, by kind; InitCB is called once it is listed.</summary>
public class InventoryManager : MonoBehaviour
{
    public enum InventoryType
    {
        Parts,
        Items
    }

    public Action InitCB;

    private InventoryType inventoryType;
    private int assignedItemId;

    void OnEnable()
    {
        InitCB?.Invoke();
    }

    public void KeepInventoryType(InventoryType type)
    {
        inventoryType = type;
    }

    public void AssignItem(int itemId)
    {
        assignedItemId = itemId;
    }

    /// <summary>The cell of a mod the tutorial points at, or null when none is listed.</summary>
    public Transform GetModAttachment()
    {
        return null;
    }

    public Transform GetShieldAttachment()
    {
        return null;
    }

    public Transform GetWeaponAttachment(int attachmentId)
    {
        return null;
    }
}
