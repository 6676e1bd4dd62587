using UnityEngine;
using UnityEngine.UI;

/// <summary>Tells the player to redeem a claim item in the hangar: its icon, amount and the message; its button goes there.</summary>
public class GuideToHangar : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private Text amountText;
    [SerializeField] private Text messageText;
    private int itemId;

    public void Init(int amount, int itemId, string message)
    {
        icon.sprite = UIController.Instance.GetMaterialsIcon(itemId.ToString());
        amountText.text = string.Format(TurboSquad.Constants.StringFormat.AmountFormat, amount);
        messageText.text = message;
        this.itemId = itemId;
        gameObject.SetActive(true);
    }

    /// <summary>The button: the hangar on the items tab, with the item's detail open.</summary>
    public void OpenHangar()
    {
        UIController.Instance.OpenScreen(UIController.Instance.HangarScreen, InventoryManager.InventoryType.Items, itemId);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
