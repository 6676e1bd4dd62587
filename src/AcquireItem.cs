/*
 * Fills one reward tile in the acquired-rewards list from a RewardData, choosing how to look it up
 * by the id range. Ids below 1000 are a currency, ids above 40000 an item asset (with a content
 * overlay for crates), and anything from 1000 to 40000 an equippable attachment with rarity
 * background and grid art. Each call replays the scale tween, resets every optional image so a
 * reused tile shows nothing from its last reward, and activates the tile at the end.
 */
using Mech.Data;
using TurboSquad;
using static TurboSquad.Constants;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class AcquireItem : MonoBehaviour
{
    #region // SF

    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image gridImage;
    [SerializeField]
    private Image attachmentBg;
    [SerializeField]
    private Image fragment;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text amountText;
    [SerializeField]
    private TweenScale tweenScale;

    #endregion // SF

    #region // Game flow method
    public void Init(RewardData data)
    {
        int rewardId = data.Id;
        bool isAttachment = false;

        tweenScale.ResetToBeginning();
        tweenScale.Play();

        // Id 500 takes this currency branch, 40001 takes the item branch, and 15000 falls through
        // to the attachment branch.
        if (rewardId < 1000)
        {
            this.fragment.gameObject.SetActive(false);
            this.icon.sprite = UIController.Instance.GetCurrencyIcon(rewardId);
            this.nameText.text = ((CurrencyType)rewardId).ToString();
        }
        else if(rewardId > 40000)
        {
            // Every branch sets the fragment overlay's visibility itself because tiles are reused;
            // only crates turn it back on, inside SetupCrateIcon.
            Item rewardData = new ItemDataAssetCreateRequest(rewardId).CreatedAsset;
            this.nameText.text = rewardData.Name;
            if (rewardData is Crate)
            {
                this.icon.sprite = UIController.Instance.GetMaterialsIcon("blueprint");
                SetupCrateIcon((Crate)rewardData);
            }
            else
            {
                this.fragment.gameObject.SetActive(false);
                this.icon.sprite = UIController.Instance.GetMaterialsIcon(data.Id.ToString());
            }
        }
        else
        {
            this.fragment.gameObject.SetActive(false);
            var partData = new EquippableAttachmentDataAssetCreateRequest(rewardId).CreatedAsset;

            // Weapons always take the first rarity color; other attachments index by Level - 1, so
            // Level 1 maps to index 0.
            if (partData is WeaponAttachment)
            {
                this.attachmentBg.color = RarityColor.EnhancerRarityColor[0];
            }
            else
            {
                this.attachmentBg.color = RarityColor.EnhancerRarityColor[partData.Level - 1];
            }

            this.icon.sprite = UIController.Instance.GetEquipmentSprite(partData.Model);
            this.gridImage.sprite = UIController.Instance.GetGridStyleSprite(partData.GridStyle);
            this.nameText.text = partData.Name;
            
            isAttachment = true;
        }

        // Attachments show no amount; every other reward reads like "x 3" for an Amount of 3.
        this.amountText.text = isAttachment ? string.Empty : string.Format("x {0}", data.Amount.ToString());
        CheckReward(isAttachment);

        this.gameObject.SetActive(true);
    }
    #endregion // Game flow method

    #region // Util method
    /// <summary>
    /// Grid art and rarity background belong only to attachments, so both are hidden for currencies
    /// and items.
    /// </summary>
    private void CheckReward(bool isAttachment)
    {
        this.gridImage.gameObject.SetActive(isAttachment);
        this.attachmentBg.gameObject.SetActive(isAttachment);
    }

    /// <summary>
    /// Shows the crate's content art over the blueprint icon; any SpriteType other than the three
    /// checked leaves the overlay's previous sprite in place.
    /// </summary>
    private void SetupCrateIcon(Crate crate)
    {
        this.fragment.gameObject.SetActive(true);
        if (crate.SpriteType == Crate.IconType.Attachment)
        {
            this.fragment.sprite = UIController.Instance.GetWeaponAtlasSprite(crate.SpriteName);
        }
        else if (crate.SpriteType == Crate.IconType.None)
        {
            this.fragment.sprite = null;
        }
        else if(crate.SpriteType == Crate.IconType.Vehicle)
        {
            this.fragment.sprite = UIController.Instance.GetVehicleSprite(crate.SpriteName);
        }
    }
    #endregion // Util method
}
