/*
 * A vehicle detail panel component with no behaviour of its own.
 */
using UnityEngine;

public class VehicleDetailPanel : MonoBehaviour
{
}
