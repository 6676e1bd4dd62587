using UnityEngine;
using UnityEngine.UI;

/// <summary>A fitted part's flat icon on the grid view, sized to the cells it covers.</summary>
public class OrthoAttachment : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private float unit = 65;

    public void Init(Sprite ortho, int startX, int startY, int maxX, int maxY)
    {
        image.sprite = ortho;
        ((RectTransform)image.transform).sizeDelta = new Vector2((maxX - startX + 1) * unit, (maxY - startY + 1) * unit);
        // Centred on the cells, from the one it is placed at.
        image.transform.localPosition = new Vector3((maxX + startX) * unit / 2, (maxY + startY) * unit / 2);
    }
}
