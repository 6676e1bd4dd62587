using UnityEngine;

public class ItemDetailPanel : MonoBehaviour
{
}
