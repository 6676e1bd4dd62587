/*
 * Maps each EquipSide to one of four serialized grid views. SetupGrid shows them for a mech and
 * hands each side's cell states to the matching view.
 */
using Mech.Data;
using UnityEngine;

/// <summary>The four sides' grids of a vehicle.</summary>
public class EquippableGridControl : MonoBehaviour
{
    [SerializeField] private EquippableGrids front;
    [SerializeField] private EquippableGrids back;
    [SerializeField] private EquippableGrids left;
    [SerializeField] private EquippableGrids right;

    /// <summary>Shown first: the grids find their parts only when active.</summary>
    public void SetupGrid(PlayerMech mech)
    {
        gameObject.SetActive(true);
        // Only the sides in the vehicle's dictionary are set up; the other views keep whatever
        // they showed before.
        foreach (var side in mech.Vehicle.EquippableGrids)
            GetEquippableGrid(side.Key).Setup(side.Value);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public EquippableGrids GetEquippableGrid(EquipSide side)
    {
        switch (side)
        {
            case EquipSide.Front: return front;
            case EquipSide.Back: return back;
            case EquipSide.Left: return left;
            case EquipSide.Right: return right;
        }
        // None, and any value outside the four sides, gives null.
        return null;
    }
}
