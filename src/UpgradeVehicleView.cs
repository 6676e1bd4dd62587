/*
 * A vehicle-upgrade view component with no behaviour of its own.
 */
using UnityEngine;

public class UpgradeVehicleView : MonoBehaviour
{
}
