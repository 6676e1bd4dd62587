/*
 * Drives a crafting detail panel for one attachment, switching between a list of stat rows and a
 * spinning 3D preview of its model. InitDetail fills the stat rows and the material or gem cost
 * from a craft requirement. Stat and material rows are created when first needed and reused on
 * later calls, then shown or hidden by attachment kind. The craft and buy buttons check the
 * player's currencies and items before asking GameSparksManager to craft. A successful craft
 * raises OnCraftSuccess and refreshes the cost display, and an IAP purchase event recolours it.
 * InitDetail must run before the preview is opened, because it locates the preview root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TurboSquad;
using DraraVan;
using Mech.Data;

public class CraftItemDetail : MonoBehaviour
{
    /// <summary>
    /// Raised after the server reports a successful craft, before the cost rows are refreshed;
    /// CraftCompleted checks it for null, so having no subscriber is allowed.
    /// </summary>
    public Action OnCraftSuccess;

    [SerializeField]
    private Button craftButton = default;
    [SerializeField]
    private Button buyNowBtn = default;
    [SerializeField]
    private Button previewButton = default;
    [SerializeField]
    private Button statButton = default;
    [SerializeField]
    private GameObject statOn = default;
    [SerializeField]
    private GameObject previewOn = default;
    [SerializeField]
    private Text statText = default;
    [SerializeField]
    private Text previewText = default;
    [SerializeField]
    private Text requireLvText = default;
    [SerializeField]
    private Text gemAmountText = default;
    [SerializeField]
    private Transform listRoot = default;
    [SerializeField]
    private GameObject descStatPrefab = default;
    [SerializeField]
    private GameObject basicStatPrefab = default;
    [SerializeField]
    private GameObject basicDoubleStatPrefab = default;
    [SerializeField]
    private GameObject enhanceStatPrefab = default;
    [SerializeField]
    private GameObject requirePrefab = default;
    [SerializeField]
    private GameObject buildBtnLabel = default;
    [SerializeField]
    private RectTransform requireRoot = default;
    [SerializeField]
    private GameObject statsObject = default;
    [SerializeField]
    private GameObject craftLimit = default;
    [SerializeField]
    private SwitchColor switchBtnColor = default;
    [SerializeField]
    private GameObject warningMsgObj = default;
    [SerializeField]
    private GameObject gemAreaObj = default;
    [SerializeField]
    private GuideToHangar guide = default;

    /// <summary>
    /// Material rows are reused by index across requirements; the list only grows, and
    /// SetRequirement hides every row before the new entries are filled in.
    /// </summary>
    private List<MaterialItem> reqItemList = new List<MaterialItem>();
    /// <summary>
    /// Holds the last object made by CreateStatObject or SetupMaterials; callers read its component
    /// right after the call.
    /// </summary>
    private GameObject prefabObject = default;
    private GameObject previewObject = default;
    private Transform modelRoot = default;
    private WeaponAttachment weapon = default;
    private EquippableAttachment attachment = default;
    private ItemDetailDesc description = default;
    private ItemDetailStat rarityStat = default;
    private ItemDetailStat armorStat = default;
    private ItemDetailStat damageStat = default;
    private ItemDetailDoubleStat reload_fireRateStat = default;
    private ItemDetailDoubleStat ammo_rangeStat = default;
    private ItemDetailEnhanceStat enhanceStat = default;
    private ItemDetailEnhanceStat randomEnhanceStat = default;
    private GameObject partPrefab = default;
    private LocatePosition locatePos;
    private CraftRequirement requirement = default;
    private CraftRequirementItem requirementItem = default;
    private AttachmentHitpointHUD hitpointHUD = default;
    private Vector3 rootPosition = default;
    private Vector3 modelPosition = default;
    /// <summary>
    /// Yaw in degrees that the preview root is reset to each time a model is shown; the spin in
    /// Update starts from it.
    /// </summary>
    private Vector3 defaultModelRootAngle = new Vector3(0f, 207f, 0f);
    private float circleAngle = 360f;
    /// <summary>
    /// Spin speed in degrees per second; at 35, one full turn takes about 10.3 seconds.
    /// </summary>
    private int rotateSpeed = 35;
    /// <summary>
    /// Starts false, so the first DisplayStatsOrModel(true) is not skipped as a repeat and actually
    /// switches the panels.
    /// </summary>
    private bool isStatView = default;
    private string enhanceName = default;
    /// <summary>
    /// Accumulated yaw of the preview root, seeded in DisplayModel and advanced each frame in
    /// Update.
    /// </summary>
    private float rotateY = default;

    void Start()
    {
        // Start runs once per component, so each button gets a single listener however often
        // InitDetail is called.
        craftButton.onClick.AddListener(CraftAttachment);
        statButton.onClick.AddListener(StatAttachment);
        previewButton.onClick.AddListener(PreviewAttachment);
        buyNowBtn.onClick.AddListener(BuyAttachment);
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so the callback is subscribed only while the panel
        // is active and is not added twice on re-enable.
        IAPController.Instance.PurchaseSeccessEvent += PurchasedCallback;
    }

    void OnDisable()
    {
        // Guarded against IAPController.Instance being null at disable time.
        if (IAPController.Instance != null)
        {
            IAPController.Instance.PurchaseSeccessEvent -= PurchasedCallback;
        }
        // Leaving the panel hides the gem cost and returns to the stats view, which also destroys
        // any preview model, so the next opening starts from the stat list.
        gemAreaObj.SetActive(false);
        DisplayStatsOrModel(true);
    }

    public void InitDetail(EquippableAttachment attachment, CraftRequirement requirement)
    {
        // The preview object and its AttachmentRoot child are looked up once and cached;
        // DisplayModel depends on modelRoot, so InitDetail must run before the preview is opened.
        if (previewObject == null)
        {
            previewObject = GameObject.FindWithTag("CraftAttachmentPreview");
        }

        if (modelRoot == null)
        {
            modelRoot = previewObject.transform.Find("AttachmentRoot");
        }

        this.attachment = attachment;

        // An unavailable requirement hides the craft and buy buttons, the gem cost and the
        // requirement list, and shows the warning message instead.
        this.requirement = requirement;
        warningMsgObj.SetActive(!requirement.Available);
        craftButton.gameObject.SetActive(requirement.Available);
        requireRoot.gameObject.SetActive(requirement.Available);
        buyNowBtn.gameObject.SetActive(false);
        gemAreaObj.SetActive(false);
        if (requirement.Available)
        {
            // Crafting is allowed when the level lock is off or the player has reached the level.
            // For example, LevelRequirement 10 with player level 8 disables the button, shows the
            // limit marker and writes 10 into requireLvText.
            var available = !requirement.LockByLvl || GameMain.Instance.Player.Level >= requirement.LevelRequirement;
            craftButton.enabled = available;
            buildBtnLabel.SetActive(available);
            craftLimit.SetActive(!available);
            switchBtnColor.Switch(available);
            if (!available)
            {
                requireLvText.text = requirement.LevelRequirement.ToString();
            }

            // SetRequirement also rebuilds the material rows and may swap the craft button for the
            // buy button when the cost is a currency.
            SetRequirement(requirement);
        }

        // Returns to the stats view; if the panel is already in it, DisplayStatsOrModel returns at
        // once.
        DisplayStatsOrModel(true);

        // Hidden on every call so a random-enhancement row from an earlier tier-3 item does not
        // stay on screen for the next item.
        if (randomEnhanceStat != null)
        {
            randomEnhanceStat.gameObject.SetActive(false);
        }

        // Rows are created once and kept. Description, rarity and armor are created first and the
        // rest are appended when first needed, so the list order depends on which kinds of
        // attachment were shown first.
        if (description == null)
        {
            CreateStatObject(descStatPrefab);
            description = prefabObject.GetComponent<ItemDetailDesc>();
        }

        description.SetDescription(AttachmentLocalization.GetDescLocalization(attachment.Id));

        if (rarityStat == null)
        {
            CreateStatObject(basicStatPrefab);
            rarityStat = prefabObject.GetComponent<ItemDetailStat>();
        }

        if (armorStat == null)
        {
            CreateStatObject(basicStatPrefab);
            armorStat = prefabObject.GetComponent<ItemDetailStat>();
        }

        // The value is cast to int, so a fractional armor value such as 149.9 is shown truncated
        // as 149.
        armorStat.SetIntStat("ARMOR", (int)attachment.MaxArmor.Value);

        // Weapons show power, reload, fire rate, ammo and range and hide the rarity and
        // enhancement rows; other attachments hide the weapon rows and fill rarity and enhancement
        // instead.
        if (attachment is WeaponAttachment)
        {
            rarityStat.gameObject.SetActive(false);
            EnableWeaponStats(true);

            if (enhanceStat != null)
            {
                enhanceStat.gameObject.SetActive(false);
            }

            weapon = (WeaponAttachment)attachment;

            if (damageStat == null)
            {
                // childCount is read before the instance is added, so it equals the new row's
                // index at the end of the list.
                CreateStatObject(basicStatPrefab, listRoot.childCount);
                damageStat = prefabObject.GetComponent<ItemDetailStat>();
            }

            // Power is a single number computed by Formula.CalculationAttack from damage, magazine
            // size, fire rate and reload time.
            int damagePower = Formula.CalculationAttack(weapon.Spec.Damage.Value,
                weapon.Spec.MaxAmmo, weapon.Spec.FireRate, weapon.Spec.ReloadTime);
            damageStat.SetIntStat("POWER", damagePower);

            if (reload_fireRateStat == null)
            {
                CreateStatObject(basicDoubleStatPrefab, listRoot.childCount);
                reload_fireRateStat = prefabObject.GetComponent<ItemDetailDoubleStat>();
            }

            reload_fireRateStat.SetLeftFloatStat("RELOAD", weapon.Spec.ReloadTime, "s");
            // Rounded to one decimal; for example, a FireRate of 2 gives 60 / 2 = 30 rpm.
            reload_fireRateStat.SetRightFloatStat("FIRE RATE", (float)Math.Round(60 / weapon.Spec.FireRate, 1), " rpm");

            if (ammo_rangeStat == null)
            {
                CreateStatObject(basicDoubleStatPrefab, listRoot.childCount);
                ammo_rangeStat = prefabObject.GetComponent<ItemDetailDoubleStat>();
            }

            ammo_rangeStat.SetLeftIntStat("AMMO", weapon.Spec.MaxAmmo);
            ammo_rangeStat.SetRightIntStat("RANGE", (int)weapon.Spec.Range);
        }
        else
        {
            rarityStat.SetIntStat("RARITY", attachment.Level);
            EnableWeaponStats(false);

            if (enhanceStat == null)
            {
                CreateStatObject(enhanceStatPrefab, listRoot.childCount);
                enhanceStat = prefabObject.GetComponent<ItemDetailEnhanceStat>();
            }

            if (attachment is AttachmentEnhancer)
            {
                var enhanceProperty = (attachment as AttachmentEnhancer).AttachmentEnhancement;
                if (enhanceProperty != null && enhanceProperty.Enhancements.Length > 0)
                {
                    enhanceName = AttachmentFactory.ConvertPropertyName(
                        enhanceProperty.Enhancements[0].Enhance);
                    // The requirement's enhance range picks the display. Bounds of 0 and 0 use the
                    // attachment's own first enhancement, equal bounds such as 5 and 5 show one
                    // fixed value, and different bounds such as 2 and 8 show a range. Only the
                    // first enhancement is shown.
                    if (requirement.EnhanceMinMax.Min == 0f &&
                        requirement.EnhanceMinMax.Max == 0f)
                    {
                        enhanceStat.SetEnhanceInfo(true, enhanceName, enhanceProperty.Enhancements[0], true);
                    }
                    else if (requirement.EnhanceMinMax.Min == requirement.EnhanceMinMax.Max)
                    {
                        enhanceStat.SetMinEnhanceInfo(enhanceName,
                            requirement.EnhanceMinMax.Min,
                            enhanceProperty.Enhancements[0].Type,
                            enhanceProperty.Enhancements[0].TargetType);
                    }
                    else
                    {
                        enhanceStat.SetEnhanceRangeInfo(enhanceName,
                            requirement.EnhanceMinMax,
                            enhanceProperty.Enhancements[0].Type,
                            enhanceProperty.Enhancements[0].TargetType);
                    }
                }

                // From tier 3 upwards an enhancer also gets a second enhancement row filled by
                // SetRandomInfo, created the first time it is needed.
                if (attachment.Tier >= 3)
                {
                    if (randomEnhanceStat == null)
                    {
                        CreateStatObject(enhanceStatPrefab, listRoot.childCount);
                        randomEnhanceStat = prefabObject.GetComponent<ItemDetailEnhanceStat>();
                    }
                    randomEnhanceStat.SetRandomInfo();
                }
            }
            else if (attachment != null)
            {
                // Non-enhancer attachments read VehicleEnhancement and apply the same three-way
                // choice on EnhanceMinMax as enhancers.
                var enhanceProperty = attachment.VehicleEnhancement;
                if (enhanceProperty != null && enhanceProperty.Enhancements.Length > 0)
                {
                    // An enhancement of type None hides the row and ends InitDetail; nothing else
                    // follows this branch, so the return skips no setup.
                    if (enhanceProperty.Enhancements[0].Enhance == EnhanceType.None && enhanceStat != null)
                    {
                        enhanceStat.gameObject.SetActive(false);
                        return;
                    }
                    enhanceName = AttachmentFactory.ConvertPropertyName(
                        enhanceProperty.Enhancements[0].Enhance);
                    if (requirement.EnhanceMinMax.Min == 0f &&
                        requirement.EnhanceMinMax.Max == 0f)
                    {
                        enhanceStat.SetEnhanceInfo(true, enhanceName, enhanceProperty.Enhancements[0], true);
                    }
                    else if (requirement.EnhanceMinMax.Min == requirement.EnhanceMinMax.Max)
                    {
                        enhanceStat.SetMinEnhanceInfo(enhanceName,
                            requirement.EnhanceMinMax.Min,
                            enhanceProperty.Enhancements[0].Type,
                            enhanceProperty.Enhancements[0].TargetType);
                    }
                    else
                    {
                        enhanceStat.SetEnhanceRangeInfo(enhanceName,
                            requirement.EnhanceMinMax,
                            enhanceProperty.Enhancements[0].Type,
                            enhanceProperty.Enhancements[0].TargetType);
                    }
                }
            }
        }
    }

    public void DisplayStatsOrModel(bool displayStats)
    {
        // A request for the current mode returns here, so pressing the same tab again does not
        // destroy and rebuild the model.
        if (isStatView == displayStats)
        {
            return;
        }

        isStatView = displayStats;
        CheckButtonState();
        if (previewObject == null)
        {
            previewObject = GameObject.FindWithTag("CraftAttachmentPreview");
        }

        // Active state is changed only when it differs; the preview object is shown exactly when
        // the stats are hidden.
        if (statsObject.activeInHierarchy != displayStats)
        {
            statsObject.SetActive(displayStats);
        }

        if ((previewObject != null) && (previewObject.activeInHierarchy != !displayStats))
        {
            previewObject.SetActive(!displayStats);
        }

        // Any existing model is destroyed before a new one is built, so at most one preview
        // instance sits under modelRoot.
        ClearModel();
        if (!displayStats)
        {
            DisplayModel();
        }
    }

    public void ClearModel()
    {
        if (partPrefab != null)
        {
            // DestroyImmediate removes the model in the same frame, so a model built right after
            // it in DisplayModel does not overlap it.
            DestroyImmediate(partPrefab);
        }
    }

    private void CheckButtonState()
    {
        statOn.SetActive(isStatView);
        previewOn.SetActive(!isStatView);
        // The active tab gets its marker and white text, and the other tab gets dark text.
        statText.color = isStatView ? Color.white : Constants.Color.DarkTextColor;
        previewText.color = !isStatView ? Color.white : Constants.Color.DarkTextColor;
    }

    private void DisplayModel()
    {
        // Rotation is reset before each model is shown, and rotateY is seeded from it so that
        // Update's spin starts from the reset angle.
        modelRoot.localRotation = Quaternion.Euler(defaultModelRootAngle);
        rotateY = modelRoot.eulerAngles.y;

        // Instantiates a copy of the pooled model for this attachment; this copy is what
        // ClearModel later destroys.
        partPrefab = Instantiate(AttachmentPool.Instance.Pool[attachment.Model]);
        partPrefab.SetActive(true);
        hitpointHUD = partPrefab.GetComponent<AttachmentHitpointHUD>();
        // The pooled model must carry an AttachmentHitpointHUD component; RemoveHUD is called on
        // the copy.
        hitpointHUD.RemoveHUD();

        // Set correct position
        int len = partPrefab.transform.childCount;
        // Children are zeroed so that the offsets set below, not those stored in the pooled model,
        // decide where the model sits.
        for (int i = 0; i < len; i++)
        {
            partPrefab.transform.GetChild(i).localPosition = Vector3.zero;
        }

        // The root position goes on modelRoot and the model position on the copy inside it;
        // locatePos is reused for both lookups.
        locatePos = CraftPreviewLocateData.Instance.GetRootPosition(attachment.Model);
        rootPosition.Set(locatePos.X, locatePos.Y, locatePos.Z);
        locatePos = CraftPreviewLocateData.Instance.GetModelPosition(attachment.Model);
        modelPosition.Set(locatePos.X, locatePos.Y, locatePos.Z);
        modelRoot.localPosition = rootPosition;
        partPrefab.transform.SetParent(modelRoot);
        // Scale and rotation are reset after parenting so the copy takes the root's transform
        // unchanged.
        partPrefab.transform.localScale = Vector3.one;
        partPrefab.transform.localRotation = Quaternion.identity;
        partPrefab.transform.localPosition = modelPosition;
    }

    private void StatAttachment()
    {
        DisplayStatsOrModel(true);
    }

    private void PreviewAttachment()
    {
        DisplayStatsOrModel(false);
    }

    private void CraftAttachment()
    {
        // Without a requirement, the attachment Id is shown in a modal and nothing is sent.
        if (requirement == null)
        {
            UIController.Instance.ModalView.ShowModal(
                "Invalid Craft ID: " + attachment.Id.ToString(), null);
            return;
        }

        // Checked on the client first; a shortfall shows a warning and no request is made.
        if (!IsEnoughMaterials())
        {
            UIController.Instance.FadeOutModal.ShowWarningMsg("Not Enough Materials!");
            return;
        }

        if (TutorialController.Instance != null)
        {
            // The tutorial is advanced here when the request is sent, and again in CraftCompleted
            // on success.
            TutorialController.Instance.CallNext(craftButton.gameObject);
        }
        // CraftCompleted runs when the server answers.
        GameSparksManager.Instance.CraftAttachment(attachment.Id, CraftCompleted);
    }

    private void BuyAttachment()
    {
        if (requirement == null)
        {
            UIController.Instance.ModalView.ShowModal(
                "Invalid Craft ID: " + attachment.Id.ToString(), null);
            return;
        }

        // Same check and request as crafting, but the warning speaks of currency because this
        // button is only set active for a currency cost.
        if (!IsEnoughMaterials())
        {
            UIController.Instance.FadeOutModal.ShowWarningMsg("Not Enough Currency!");
            return;
        }

        if (TutorialController.Instance != null)
        {
            TutorialController.Instance.CallNext(craftButton.gameObject);
        }

        GameSparksManager.Instance.CraftAttachment(attachment.Id, CraftCompleted);
    }

    private void CraftCompleted(bool success)
    {
        // A failed craft changes nothing on screen.
        if (!success)
        {
            return;
        }

        if (OnCraftSuccess != null)
        {
            OnCraftSuccess();
        }
        // Refreshes the material rows and gem cost so they reflect the player's amounts after the
        // craft.
        SetRequirement(requirement);

        if (attachment is WeaponAttachment &&
            GameMain.Instance.Player.Tutorial.HaveTutorial(TutorialChapter.Craft))
        {
            // During the craft tutorial, a weapon craft reports tutorial step 9 to the server.
            GameSparksManager.Instance.TutorialProgress(null, true, TutorialChapter.Craft.ToString(), 9);
        }

        if (TutorialController.Instance != null)
        {
            TutorialController.Instance.CallNext(craftButton.gameObject);
        }
    }

    private void CreateStatObject(GameObject prefab, int siblingIndex = 0)
    {
        // The instance becomes a child of listRoot and is left in prefabObject for the caller.
        prefabObject = Instantiate(prefab, listRoot);
        if (prefabObject != null)
        {
            prefabObject.transform.localScale = Vector3.one;
            // Index 0 means the new object stays where Instantiate put it, at the end of the list,
            // rather than being moved to the front.
            if (siblingIndex != 0)
            {
                prefabObject.transform.SetSiblingIndex(siblingIndex);
            }
        }
    }

    private void EnableWeaponStats(bool enable)
    {
        // Rows not created yet are skipped.
        if (damageStat != null) damageStat.gameObject.SetActive(enable);
        if (reload_fireRateStat != null) reload_fireRateStat.gameObject.SetActive(enable);
        if (ammo_rangeStat != null) ammo_rangeStat.gameObject.SetActive(enable);
    }

    private bool IsEnoughMaterials()
    {
        // Returns false at the first shortfall, and an empty requirement list passes. For example,
        // needing 500 metal with 300 owned returns false.
        int len = requirement.RequirementItmes.Length;
        Item item = null;
        for (int i = 0; i < len; i++)
        {
            requirementItem = requirement.RequirementItmes[i];

            // IDs below 1000 are currencies compared against the player's balances; other IDs are
            // inventory items.
            if (requirementItem.ID < 1000)
            {
                // A currency other than metal or gems is never checked here and does not block
                // crafting.
                if (requirementItem.ID == (int)CurrencyType.Metal && GameMain.Instance.Player.Metal < requirementItem.Amount)
                {
                    return false;
                }
                else if (requirementItem.ID == (int)CurrencyType.Gems && GameMain.Instance.Player.Gems < requirementItem.Amount)
                {
                    return false;
                }
            }
            else
            {
                // The first inventory entry with a matching ID is used, and a missing item counts
                // as not enough.
                item = GameMain.Instance.Player.Items.Where(x => x.ID == requirementItem.ID).FirstOrDefault();

                if (item == null || item.Amount < requirementItem.Amount)
                {
                    return false;
                }
            }
        }

        return true;
    }

    private void SetRequirement(CraftRequirement requirement)
    {
        this.requirement = requirement;
        // Every row is hidden first so rows left from a longer earlier requirement stay hidden;
        // SetupMaterials then refills rows by index.
        for (int i = 0; i < reqItemList.Count; i++)
        {
            reqItemList[i].gameObject.SetActive(false);
        }

        SetupMaterials(requirement.RequirementItmes);
        // The hangar guide is set from the first claim entry's amount and ID, and closed when
        // there are no claim items.
        if (requirement.ClaimItmes != null)
        {
            guide.Init(requirement.ClaimItmes[0].Amount, requirement.ClaimItmes[0].ID, "Go to the hangar to redeem the attachment");
        }
        else
        {
            guide.Close();
        }
    }

    private void ClickCraftByGem()
    {
        GameSparksManager.Instance.CraftAttachment(requirement.ID, CraftCompleted);
    }

    private void SetupMaterials(CraftRequirementItem[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            int id = items[i].ID;
            int amount = items[i].Amount;

            // New material rows are created, hidden, until the list has a row at this index; a
            // currency listed before keeps its index empty. Earlier rows are reused.
            while (id > 1000 && i >= reqItemList.Count)
            {
                prefabObject = Instantiate(requirePrefab, requireRoot);
                prefabObject.transform.localScale = Vector3.one;
                prefabObject.SetActive(false);
                reqItemList.Add(prefabObject.GetComponent<MaterialItem>());
            }

            // Each entry resets the visibility of the craft and buy controls, so with mixed
            // entries the last one decides which set is shown.
            bool gemItem = (id < 1000);
            requireRoot.gameObject.SetActive(!gemItem);
            craftButton.gameObject.SetActive(!gemItem);
            buyNowBtn.gameObject.SetActive(gemItem);
            gemAreaObj.SetActive(gemItem);
            if (gemItem)
            {
                // The gem cost text turns red when the player can't afford it; for example, "x 50"
                // shows in red with 30 owned.
                gemAmountText.text = $"x {amount}";
                gemAmountText.color = GameMain.Instance.Player.IsEnoughCurrency((CurrencyType)id, amount)
                    ? Color.white : Color.red;
            }
            else
            {
                // Relies on the loop above having created a row at index i for item IDs.
                reqItemList[i].InitRequireAndOwn(id, amount);
            }
        }
    }

    void Update()
    {
        // The model spins only while the preview is shown.
        if (isStatView)
        {
            return;
        }

        // The % binds to the per-frame step, not to the sum; at 60 fps the step is 35 / 60, about
        // 0.58 degrees.
        rotateY += rotateSpeed * Time.deltaTime % circleAngle;
        modelRoot.localRotation = Quaternion.Euler(0, rotateY, 0);
    }

    void PurchasedCallback(bool success)
    {
        if (!success)
        {
            return;
        }

        // There is nothing to refresh without a requirement or with an empty cost list.
        if (requirement == null || requirement.RequirementItmes.Length == 0)
        {
            return;
        }

        int len = requirement.RequirementItmes.Length;
        for (int i = 0; i < len; i++)
        {
            int id = requirement.RequirementItmes[i].ID;
            int amount = requirement.RequirementItmes[i].Amount;

            bool enough = false;
            // A currency entry has no material row: its gem cost turns white or red. An item entry
            // refreshes its own row.
            if (id < 1000) //Currency
            {
                enough = GameMain.Instance.Player.IsEnoughCurrency((CurrencyType)id, amount);
                gemAmountText.color = enough ? Color.white : Color.red;
            }
            else //Item from Inventory
            {
                enough = GameMain.Instance.Player.IsEnoughItem(id, amount);
                // The material row at the same index as the entry is updated, matching how
                // SetupMaterials placed it.
                reqItemList[i].CheckEnough(enough);
            }
        }
    }
}
