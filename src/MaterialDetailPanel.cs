using UnityEngine;

public class MaterialDetailPanel : MonoBehaviour
{
}
