using UnityEngine;

/// <summary>The hangar's bottom bar: its button to the vehicle storage, for the battle slot of the vehicle shown.</summary>
public class BottomBarController : MonoBehaviour
{
    [SerializeField] private int battleIndex;

    public void OpenVehicleStorage()
    {
        UIController.Instance.OpenScreen(UIController.Instance.VehicleStorage, battleIndex);
    }
}
