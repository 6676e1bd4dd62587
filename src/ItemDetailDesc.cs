using UnityEngine;
using UnityEngine.UI;

/// <summary>The description row of a detail panel.</summary>
public class ItemDetailDesc : MonoBehaviour
{
    [SerializeField] private Text descText;

    public void SetDescription(string text)
    {
        descText.text = text;
        gameObject.SetActive(true);
    }
}
