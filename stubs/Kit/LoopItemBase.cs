// Stand-in for the loop-scroll list kit's LoopItemBase: a recycled list cell that the list fills with one entry.
using UnityEngine;

public abstract class LoopItemBase : MonoBehaviour
{
    public abstract void ScrollCellContent(object objectsToFill);
}
