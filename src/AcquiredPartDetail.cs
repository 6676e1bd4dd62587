/*
 * Builds the detail card for a single part or vehicle reward, picking the path from the reward id
 * and filling a column of stat rows under root. Stat rows are created from prefabs the first time
 * they are needed and then kept in fields, so later calls only refill and toggle them. ClearInfo
 * hides every row before each fill so rows from a previous, different kind of reward do not
 * linger. CreateStatObject hands each new row back through the shared prefabObject field, which
 * the caller must read right after the call.
 */
using Mech.Data;
using System;
using System.Collections.Generic;
using TurboSquad;
using static TurboSquad.Constants;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class AcquiredPartDetail : MonoBehaviour
{
    #region // SF

    #region // UI

    [SerializeField]
    private GameObject statPrefab;
    [SerializeField]
    private GameObject thinStatPrefab;
    [SerializeField]
    private GameObject doubleStatPrefab;
    [SerializeField]
    private GameObject enhanceStatPrefab;
    [SerializeField]
    private Transform root;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Image rarityBg;
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Image gridImage;

    #endregion // UI

    // Prefabs instance
    private GameObject prefabObject;

    // Weapon & Attachment stats
    private WeaponAttachment weapon;
    /// <summary>
    /// Rows below are created lazily and reused across calls; null means the row has not been built
    /// yet.
    /// </summary>
    private ItemDetailStat rarityStat;
    private ItemDetailStat armorStat;
    private ItemDetailStat damageStat;
    /// <summary>
    /// Holds reload time on the left and fire rate on the right; ammo_rangeStat holds ammo and
    /// range the same way.
    /// </summary>
    private ItemDetailDoubleStat reload_fireRateStat;
    private ItemDetailDoubleStat ammo_rangeStat;
    /// <summary>
    /// One row per enhancement slot; the list only grows, and rows beyond the current reward's
    /// count stay hidden by ClearInfo.
    /// </summary>
    private List<ItemDetailEnhanceStat> enhanceStats;

    // Vehicle stats
    private ItemDetailStat durabilityStat;
    private ItemDetailStat speedStat;
    private ItemDetailStat maxSpeedStat;

    /// <summary>
    /// The player's owned attachment last looked up by SetupAttachmentDetail.
    /// </summary>
    private EquippableAttachment attachment;

    // Animator
    private TweenScale tweenScale;
    private string enhanceName;

    #endregion // SF

    #region // Game flow method
    /// <summary>
    /// Ids above 10000 are looked up by PartId among the player's attachments; lower ids are
    /// vehicles whose asset id is Id minus 1000, so Id 1005 loads vehicle 5.
    /// </summary>
    public void InitDetail(RewardData data)
    {
        // The tween on the title text is fetched once and cached.
        if (this.tweenScale == null) { this.tweenScale = this.titleText.GetComponent<TweenScale>(); }

        this.tweenScale.ResetToBeginning();
        this.tweenScale.Play();

        ClearInfo();
        if (data.Id > 10000)
        {
            SetupAttachmentDetail(data.PartId);
        }
        else
        {
            SetupVehicleDetail(data.Id - 1000);
        }

        this.gameObject.SetActive(true);
    }
    #endregion // Game flow method

    #region // Setup method
    private void SetupVehicleDetail(int id)
    {
        MechVehicle data = new VehicleDataAssetCreateRequest(id).CreatedAsset;
        // If no vehicle asset exists for the id, this returns after ClearInfo has already hidden
        // all rows, leaving the previous title and icon.
        if (data == null)
        {
            return;
        }

        this.titleText.text = data.Name;
        // Vehicle icons are looked up by the vehicle's name with an Icon_ prefix.
        this.iconImage.sprite = UIController.Instance.GetVehicleSprite("Icon_" + data.Name);
        // Vehicles have no grid style, so the grid image is hidden.
        this.gridImage.gameObject.SetActive(false);

        if (this.durabilityStat == null)
        {
            // Vehicle rows use the default sibling index, so each stays after whatever rows root
            // already holds.
            CreateStatObject(statPrefab);
            this.durabilityStat = prefabObject.GetComponent<ItemDetailStat>();
        }

        if (this.speedStat == null)
        {
            CreateStatObject(statPrefab);
            this.speedStat = prefabObject.GetComponent<ItemDetailStat>();
        }

        if (this.maxSpeedStat == null)
        {
            CreateStatObject(statPrefab);
            this.maxSpeedStat = prefabObject.GetComponent<ItemDetailStat>();
        }

        // Values are truncated to int, and 0 is passed as the enhancement value.
        this.durabilityStat.SetIntStat("DURABILITY", (int)data.MaxArmor.Value, 0);
        this.speedStat.SetIntStat("SPEED", (int)data.Speed.Value, 0);
        this.maxSpeedStat.SetIntStat("MAX SPEED", (int)data.MaxSpeed.Value, 0);
    }

    private void SetupAttachmentDetail(int partId)
    {
        // Reads the attachment from the player's inventory, so the card shows the owned part found
        // by PartId.
        this.attachment = GameMain.Instance.Player.GetAttachment(partId);
        if (attachment == null)
        {
            return;
        }
        
        this.titleText.text = attachment.Name;
        this.iconImage.sprite = UIController.Instance.GetEquipmentSprite(attachment.Model);
        this.gridImage.sprite = UIController.Instance.GetGridStyleSprite(attachment.GridStyle);
        this.gridImage.gameObject.SetActive(true);

        if (this.rarityStat == null)
        {
            // Rarity and armor rows are built for every attachment; the weapon branch then hides
            // rarity.
            CreateStatObject(thinStatPrefab);
            this.rarityStat = prefabObject.GetComponent<ItemDetailStat>();
        }

        if (this.armorStat == null)
        {
            CreateStatObject(statPrefab);
            this.armorStat = prefabObject.GetComponent<ItemDetailStat>();
        }

        this.armorStat.SetIntStat("ARMOR", (int)attachment.MaxArmor.Value, 0);

        // Weapons get power, reload/fire-rate and ammo/range rows; other attachments get rarity
        // and any enhancement rows instead.
        if (attachment is WeaponAttachment)
        {
            this.rarityBg.color = Constants.RarityColor.EnhancerRarityColor[0];
            this.rarityStat.gameObject.SetActive(false);
        
            EnableWeaponStats(true);
            this.weapon = (WeaponAttachment)attachment;
            
            if (this.damageStat == null)
            {
                // Passing root.childCount moves the new row to the end of root's children.
                CreateStatObject(statPrefab, root.childCount);
                this.damageStat = prefabObject.GetComponent<ItemDetailStat>();
            }

            // Power is one combined score from damage, ammo, fire rate and reload time, computed
            // by Formula.CalculationAttack.
            int power = Formula.CalculationAttack(
                weapon.Spec.Damage.Value, weapon.Spec.MaxAmmo, weapon.Spec.FireRate, weapon.Spec.ReloadTime);
            this.damageStat.SetIntStat("POWER", power, 0);

            if (this.reload_fireRateStat == null)
            {
                CreateStatObject(doubleStatPrefab, root.childCount);
                this.reload_fireRateStat = prefabObject.GetComponent<ItemDetailDoubleStat>();
            }

            this.reload_fireRateStat.SetLeftFloatStat("RELOAD", weapon.Spec.ReloadTime, "s", 0);
            // Fire rate is shown as 60 divided by the spec value, rounded to one decimal; a spec
            // value of 2 displays 30 rpm.
            this.reload_fireRateStat.SetRightFloatStat("FIRE RATE", (float)Math.Round((60 / weapon.Spec.FireRate), 1), " rpm", 0);

            if (this.ammo_rangeStat == null)
            {
                CreateStatObject(doubleStatPrefab, root.childCount);
                this.ammo_rangeStat = prefabObject.GetComponent<ItemDetailDoubleStat>();
            }
        
            this.ammo_rangeStat.SetLeftIntStat("AMMO", weapon.Spec.MaxAmmo, 0);
            this.ammo_rangeStat.SetRightIntStat("RANGE", (int)weapon.Spec.Range, 0);
        }
        else
        {
            
            // Level 1 takes the first rarity color, Level 2 the second, and so on.
            this.rarityBg.color = Constants.RarityColor.EnhancerRarityColor[attachment.Level - 1];
            this.rarityStat.SetIntStat("RARITY", attachment.Level, 0);
            EnableWeaponStats(false);
            
            // Enhancer attachments list their AttachmentEnhancement entries; other attachments use
            // VehicleEnhancement entries when present. Row i is created only when the list holds
            // fewer than i + 1 rows, so three entries after a previous reward with one create two
            // new rows.
            if (attachment is AttachmentEnhancer)
            {
                var enhancement = ((AttachmentEnhancer)attachment).AttachmentEnhancement;
                if (enhancement != null && enhancement.Enhancements.Length > 0)
                {
                    if (enhanceStats == null)
                    {
                        enhanceStats = new List<ItemDetailEnhanceStat>();
                    }

                    for (int i = 0; i < enhancement.Enhancements.Length; i++)
                    {
                        if (i >= enhanceStats.Count)
                        {
                            CreateStatObject(enhanceStatPrefab, root.childCount);
                            enhanceStats.Add(prefabObject.GetComponent<ItemDetailEnhanceStat>());
                        }
                        // Each row gets a display name converted from the entry's property, plus
                        // the entry itself.
                        enhanceName = AttachmentFactory.ConvertPropertyName(enhancement.Enhancements[i].Enhance);
                        enhanceStats[i].SetEnhanceInfo(true, enhanceName, enhancement.Enhancements[i], true);
                    }
                }
            }
            else if(attachment != null && attachment.VehicleEnhancement != null)
            {
                var vehicleEnhancement = attachment.VehicleEnhancement;
                if (vehicleEnhancement != null && vehicleEnhancement.Enhancements.Length > 0)
                {
                    for (int i = 0; i < vehicleEnhancement.Enhancements.Length; i++)
                    {
                        if (enhanceStats == null)
                        {
                            enhanceStats = new List<ItemDetailEnhanceStat>();
                        }

                        if (i >= enhanceStats.Count)
                        {
                            CreateStatObject(enhanceStatPrefab, root.childCount);
                            enhanceStats.Add(prefabObject.GetComponent<ItemDetailEnhanceStat>());
                        }
                        enhanceName = AttachmentFactory.ConvertPropertyName(vehicleEnhancement.Enhancements[i].Enhance);
                        enhanceStats[i].SetEnhanceInfo(true, enhanceName, vehicleEnhancement.Enhancements[i], true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only toggles rows that already exist; rows built later in the same call keep the active
    /// state they were instantiated with.
    /// </summary>
    private void EnableWeaponStats(bool enable)
    {
        if (this.damageStat != null) { this.damageStat.gameObject.SetActive(enable); }
        if (this.reload_fireRateStat != null) { this.reload_fireRateStat.gameObject.SetActive(enable); }
        if (this.ammo_rangeStat != null) { this.ammo_rangeStat.gameObject.SetActive(enable); }
    }

    /// <summary>
    /// Hides every row, including all pooled enhancement rows, so each fill starts from an empty
    /// card.
    /// </summary>
    private void ClearInfo()
    {
        if (this.enhanceStats != null)
        {
            for (int i = 0; i < this.enhanceStats.Count; i++)
            {
                this.enhanceStats[i].gameObject.SetActive(false);   
            }
        }
        if (this.rarityStat != null) { this.rarityStat.gameObject.SetActive(false); }
        if (this.armorStat != null) { this.armorStat.gameObject.SetActive(false); }
        if (this.reload_fireRateStat != null) { this.reload_fireRateStat.gameObject.SetActive(false); }
        if (this.damageStat != null) { this.damageStat.gameObject.SetActive(false); }
        if (this.ammo_rangeStat != null) { this.ammo_rangeStat.gameObject.SetActive(false); }
        if (this.durabilityStat != null) { this.durabilityStat.gameObject.SetActive(false); }
        if (this.speedStat != null) { this.speedStat.gameObject.SetActive(false); }
        if (this.maxSpeedStat != null) { this.maxSpeedStat.gameObject.SetActive(false); }
    }
    #endregion // Setup method

    #region // Util method
    /// <summary>
    /// Instantiates a row under root, resets its scale to one and stores it in prefabObject for the
    /// caller. A siblingIndex of 0 means leave the row where Instantiate placed it, so 0 cannot be
    /// used to move a row to the front.
    /// </summary>
    private void CreateStatObject(GameObject prefab, int siblingIndex = 0)
    {
        prefabObject = Instantiate(prefab, root);

        if (prefabObject != null)
        {
            prefabObject.transform.localScale = Vector3.one;

            if (siblingIndex != 0)
            {
                prefabObject.transform.SetSiblingIndex(siblingIndex);
            }
        }
    }
    #endregion // Util method
}
