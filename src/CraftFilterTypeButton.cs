using UnityEngine;
using UnityEngine.UI;

/// <summary>A filter button of the craft list and the filter it selects.</summary>
public class CraftFilterTypeButton : MonoBehaviour
{
    [SerializeField] private CraftingView.FilterType filterType;
    [SerializeField] private Button button;

    public CraftingView.FilterType GetFilterType()
    {
        return filterType;
    }

    public Button GetButton()
    {
        return button;
    }
}
