using UnityEngine;

public class BottomBarController : MonoBehaviour
{
}
