/*
 * Fills one pooled unlock entry as either a vehicle card or an attachment card. Each method
 * activates the entry, shows one sub-panel and hides the other, then copies name, sprite and
 * stats. For attachments it also picks a rarity background colour from the item level.
 */
using Mech.Data;
using static TurboSquad.Constants;
using UnityEngine;
using UnityEngine.UI;

public class UnLockItem : MonoBehaviour
{
    [SerializeField] GameObject vehicleObj;
    [SerializeField] GameObject attachmentObj;

    [SerializeField] Text vehicleNameText;
    [SerializeField] Text vehicleSkillText;
    [SerializeField] Text vehicleGunText;
    [SerializeField] Text vehicleSpeedText;
    [SerializeField] Text vehicleDurabilityText;

    [SerializeField] Text attachmentNameText;
    [SerializeField] Text attachmentDescText;

    [SerializeField] Image rarityBg;
    [SerializeField] Image gridStyle;
    [SerializeField] Image attachmentImage;
    [SerializeField] Image vehicleImage;

    public void UnlockAttachment(EquippableAttachment attachment)
    {
        gameObject.SetActive(true);
        vehicleObj.SetActive(false);
        attachmentObj.SetActive(true);

        attachmentNameText.text = attachment.Name;       
        attachmentImage.sprite = UIController.Instance.GetEquipmentSprite(attachment.Model);
        gridStyle.sprite = UIController.Instance.GetGridStyleSprite(attachment.GridStyle);

        int colorIndex = 0;
        // Weapons always use the first colour. Other attachments use level minus one, so a level-3
        // part takes index 2, and they need a level of at least 1.
        if (!(attachment is WeaponAttachment))
        {
            colorIndex = attachment.Level - 1;
        }

        attachmentDescText.text = AttachmentLocalization.GetDescLocalization(attachment.Id);

        rarityBg.color = RarityColor.EnhancerRarityColor[colorIndex];
    }

    public void UnlockVehicle(MechVehicle vehicle)
    {
        gameObject.SetActive(true);
        vehicleObj.SetActive(true);
        attachmentObj.SetActive(false);

        vehicleImage.sprite = UIController.Instance.GetStorageIcon(vehicle.Id);
        vehicleNameText.text = vehicle.Name;
        vehicleSkillText.text = vehicle.VehicleSkill.SkillName;
        // The speed and durability fields show the stats' current Value.
        vehicleGunText.text = vehicle.GunCap.ToString();
        vehicleSpeedText.text = vehicle.Speed.Value.ToString();
        vehicleDurabilityText.text = vehicle.MaxArmor.Value.ToString();
    }
}
