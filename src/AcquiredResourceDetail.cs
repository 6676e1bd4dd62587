/*
 * Shows the detail card for a currency or item reward. Ids below 1000 are named and iconed as a
 * CurrencyType, any other id is loaded as an item asset, and crates also get a content overlay on
 * the blueprint icon. The title's scale tween replays on each call, and the card activates itself
 * at the end.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using Util;
using TurboSquad;
using UnityEngine;
using UnityEngine.UI;

public class AcquiredResourceDetail : MonoBehaviour {
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Image blueprintIcon;
    [SerializeField]
    private Text amountText;

    // Animator
    private TweenScale tweenScale;

    #region // Game flow method
    public void InitItem(RewardData data)
    {
        if (this.tweenScale == null) { this.tweenScale = this.titleText.GetComponent<TweenScale>(); }

        this.tweenScale.ResetToBeginning();
        this.tweenScale.Play();
        
        // Every path sets the blueprint overlay's visibility because the card is reused between
        // rewards.
        if (data.Id < 1000)
        {
            this.titleText.text = ((CurrencyType)data.Id).ToString();
            this.iconImage.sprite = UIController.Instance.GetCurrencyIcon(data.Id);
            this.blueprintIcon.gameObject.SetActive(false);
        }
        else
        {
            Item rewardData = new ItemDataAssetCreateRequest(data.Id).CreatedAsset;
            this.titleText.text = rewardData.Name;
            if (rewardData is Crate)
            {
                this.iconImage.sprite = UIController.Instance.GetMaterialsIcon("blueprint");
                SetupCrateIcon((Crate)rewardData);
            }
            else
            {
                this.iconImage.sprite = UIController.Instance.GetMaterialsIcon(data.Id.ToString());
                this.blueprintIcon.gameObject.SetActive(false);
            }
        }

        // Always shows an amount, for example "x 250" for an Amount of 250.
        this.amountText.text = string.Format("x {0}", data.Amount.ToString());
        this.gameObject.SetActive(true);
    }

    #region // Util method
    /// <summary>
    /// Same crate overlay rules as the reward tile: Attachment and Vehicle types load a sprite by
    /// name, None clears it, and other values keep the previous sprite.
    /// </summary>
    private void SetupCrateIcon(Crate crate)
    {
        this.blueprintIcon.gameObject.SetActive(true);
        if (crate.SpriteType == Crate.IconType.Attachment)
        {
            this.blueprintIcon.sprite = UIController.Instance.GetWeaponAtlasSprite(crate.SpriteName);
        }
        else if (crate.SpriteType == Crate.IconType.None)
        {
            this.blueprintIcon.sprite = null;
        }
        else if (crate.SpriteType == Crate.IconType.Vehicle)
        {
            this.blueprintIcon.sprite = UIController.Instance.GetVehicleSprite(crate.SpriteName);
        }
    }
    #endregion // Util method

    #endregion // Game flow method
}
