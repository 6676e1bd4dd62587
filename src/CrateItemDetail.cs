/*
 * InitAttachment fills the labels from an attachment and then shows the panel; CallClose only
 * hides it again.
 */
using Mech.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The detail of a crate's part reward: its name, icon, grid style and description.</summary>
public class CrateItemDetail : MonoBehaviour
{
    [SerializeField] private Text nameText;
    [SerializeField] private Image icon;
    [SerializeField] private Image grid;
    [SerializeField] private ItemDetailDesc description;

    public void InitAttachment(EquippableAttachment attachment)
    {
        nameText.text = attachment.Name;
        // Both sprites and the description are looked up through UIController.Instance and
        // AttachmentLocalization, so a UIController must exist when this runs.
        icon.sprite = UIController.Instance.GetEquipmentSprite(attachment.Model);
        grid.sprite = UIController.Instance.GetGridStyleSprite(attachment.GridStyle);
        description.SetDescription(AttachmentLocalization.GetDescLocalization(attachment.Id));
        gameObject.SetActive(true);
    }

    public void CallClose()
    {
        gameObject.SetActive(false);
    }
}
