/*
 * InitRequireAndOwn looks up how many of the item the player owns, sets the icon and fills the
 * amount text through CheckEnough, then shows the widget.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static TurboSquad.Constants;

/// <summary>A required material: its icon and "x need (owned)", the owned amount red when short.</summary>
public class MaterialItem : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private Text amountText;

    private int requiredAmount;
    private int ownAmount;

    public void InitRequireAndOwn(int itemId, int requiredAmount)
    {
        Item item = GameMain.Instance.Player.Items.FirstOrDefault(x => x.ID == itemId);
        this.requiredAmount = requiredAmount;
        // Owning none of the item counts as 0, so a requirement of 3 shows as short.
        ownAmount = item == null ? 0 : item.Amount;
        icon.sprite = UIController.Instance.GetMaterialsIcon(itemId.ToString());
        CheckEnough(ownAmount >= requiredAmount);
        gameObject.SetActive(true);
    }

    public void CheckEnough(bool enough)
    {
        // Both formats take requiredAmount and then ownAmount; the given flag only picks the
        // format, and the counts are not checked again here.
        amountText.text = string.Format(enough ? StringFormat.EnoughAmountFormat : StringFormat.NotEnoughAmountFormat, requiredAmount, ownAmount);
    }
}
