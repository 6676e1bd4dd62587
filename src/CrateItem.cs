/*
 * Displays one reward row in the crate list. Init reads the reward id by numeric range: below 1000
 * a currency icon, 1000 to 1999 a vehicle, 2000 to 39999 an attachment, and 40000 or more leaves
 * only the reset state. Start wires the button, and each click passes the row to ClickAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mech.Data;

public class CrateItem : MonoBehaviour
{
    [SerializeField]
    Image icon;
    [SerializeField]
    Image grid;
    [SerializeField]
    Image rarityBg;
    [SerializeField]
    Image selection;
    [SerializeField]
    GameObject modObj;


    Button button;

    public System.Action<CrateItem> ClickAction;

    public EquippableAttachment Attachment { get; private set; }
    public MechVehicle Vehicle { get; private set; }

    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(ShowDetail);
    }

    public void Init(int id, Action<CrateItem> clickCB)
    {
        ClickAction = clickCB;
        // Grid and rarity background start visible only for ids 10001 to 39999. Id 25000 shows
        // both; id 5000 hides both here, then the attachment branch shows the grid while the
        // rarity background stays hidden.
        grid.gameObject.SetActive(id > 10000 && id < 40000);
        rarityBg.gameObject.SetActive(id > 10000 && id < 40000);
        modObj.SetActive(false);
        SelectItem(false);
        // Rows are reused, so data from a previous reward is cleared before decoding.
        Attachment = null;
        Vehicle = null;

        if (id < 1000)
        {
            icon.sprite = UIController.Instance.GetCurrencyIcon(id);
        }
        else if (id < 2000)
        {
            // Vehicle ids are offset by 1000, so id 1005 requests vehicle 5.
            Vehicle = new Util.VehicleDataAssetCreateRequest(id - 1000, false).CreatedAsset;
            icon.sprite = UIController.Instance.GetVehicleSprite("Icon_" + Vehicle.Name);
            grid.gameObject.SetActive(false);
            modObj.SetActive(false);
            rarityBg.color = TurboSquad.Constants.RarityColor.EnhancerRarityColor[0];
        }
        else if (id < 40000)
        {
            Attachment = new Util.EquippableAttachmentDataAssetCreateRequest(id, false).CreatedAsset;
            icon.sprite = UIController.Instance.GetEquipmentSprite(Attachment.Model);
            grid.sprite = UIController.Instance.GetGridStyleSprite(Attachment.GridStyle);
            grid.gameObject.SetActive(true);
            modObj.SetActive(Attachment is AttachmentEnhancer);
            if (Attachment is WeaponAttachment)
            {
                rarityBg.color = TurboSquad.Constants.RarityColor.EnhancerRarityColor[0];
            }
            else
            {
                // The rarity color index is Level minus one, so Level 1 uses index 0; weapons
                // always use index 0.
                rarityBg.color = TurboSquad.Constants.RarityColor.EnhancerRarityColor[Attachment.Level - 1];
            }
        }
        gameObject.SetActive(true);
    }

    public void SelectItem(bool enable)
    {
        // A clear color hides the selection while its object stays active.
        selection.color = enable ? Color.white : Color.clear;
    }

    void ShowDetail()
    {
        if (ClickAction != null)
        {
            ClickAction.Invoke(this);
        }
    }
}
