using UnityEngine;
using UnityEngine.UI;

/// <summary>The detail of an item in the inventory: its icon, name and amount (and a crate's view); closing it shows the parts layout again.</summary>
public class MaterialDetailPanel : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private Text nameText;
    [SerializeField] private Text amountText;
    [SerializeField] private CrateDetail crateDetail;

    public void Init(Item item)
    {
        icon.sprite = item is Crate crate ? crate.GetSprite() : UIController.Instance.GetMaterialsIcon(item.ID.ToString());
        nameText.text = item.Name;
        UpdateAmount(item.Amount);
        // A crate also shows its rewards and the opening panel.
        if (item is Crate c) crateDetail.Init(c, c.ID.ToString());
        else crateDetail.Close();
    }

    /// <summary>The shown item's amount has changed (a crate opened).</summary>
    public void UpdateAmount(int amount) => amountText.text = string.Format(TurboSquad.Constants.StringFormat.AmountFormat, amount);

    /// <summary>The close button.</summary>
    public void Close()
    {
        uGUIPanelManager.uGUIManager.SetPanelState(gameObject.name, uGUIPanelManager.PanelState.Hide, true);
        uGUIPanelManager.uGUIManager.SetPanelState(UIController.Instance.HangarScreen.PartsLayoutManager.gameObject.name, uGUIPanelManager.PanelState.Show, true);
    }
}
