using UnityEngine;
using UnityEngine.UI;

/// <summary>Tells the player to redeem a claim item in the hangar: its icon, amount and the message.</summary>
public class GuideToHangar : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private Text amountText;
    [SerializeField] private Text messageText;

    public void Init(int amount, int itemId, string message)
    {
        icon.sprite = UIController.Instance.GetMaterialsIcon(itemId.ToString());
        amountText.text = string.Format(TurboSquad.Constants.StringFormat.AmountFormat, amount);
        messageText.text = message;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
