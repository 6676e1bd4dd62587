/*
 * A profile view component with no behaviour of its own.
 */
using UnityEngine;

public class PlayerProfileView : MonoBehaviour
{
}
