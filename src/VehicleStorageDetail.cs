/*
 * Drives a detail panel for one vehicle picked from a storage or shop list. SetDetailState picks
 * the storage or shop layout and SetDetail fills in stats, shop requirements and purchase state
 * from a card, then starts a coroutine that loads a 3D model. The panel switches between that
 * model preview and an equipment grid with orthographic icons, and both views share
 * currentItemCard, vehiclePartId and vehicleModelTemp. The buttons send sell, purchase or
 * hangar-slot requests through GameSparksManager, and the callbacks log analytics and then go back
 * or raise SellCompletedEvent. SetDetailState has to run before SetDetail, because currentType
 * decides whether shop requirements are built.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using TurboSquad;
using DraraVan;
using Mech.Data;
using Util;

public class VehicleStorageDetail : MonoBehaviour {
	/// <summary>
	/// Raised only after a successful sell response, once the reward list has been shown.
	/// </summary>
	public System.Action SellCompletedEvent;
	public ResourceModalView ResourceModalView;

	[SerializeField]
	GuideToHangar guide;
	[SerializeField]
	GameObject orthoPrefab, requireItemPrefab;
	[SerializeField]
	GameObject loadingCycleObj;
	[SerializeField]
	GameObject previewBtnOn, gridBtnOn;
	[SerializeField]
	GameObject purchaseMask, BuildTextObj;
	[SerializeField]
	GameObject gemAreaObj;
	[SerializeField]
	EquippableGridControl equippableGird;
	[SerializeField]
	ScrollRect infoScrollRect;
	[SerializeField]
	Transform orthoRoot, requireItemRoot;
	[SerializeField]
	RectTransform propertyRect;
	[SerializeField]
	Button PreviewModelBtn, PreviewGridBtn, trashcanBtn, purchaseBtn, chooseBtn, buyNowBtn;
	[SerializeField]
	Text previewBtnText, gridBtnText;
	[SerializeField]
	Text vehicleName, levelText, speedText, skillText, gunCapText, speedCapText, durabilityText, requireLvText, gemAmountText;
	[SerializeField]
	SwitchColor switchColor;

	Image propertyBg;
	Transform vehicleModelRoot;
	MechArmsSetup armsSetup;
	VehicleItemCard currentItemCard;
	EquippableAttachment equippedPart;
	Coroutine setupVehicleCoroutine;
	GameObject vehicleModelTemp;
	/// <summary>
	/// Set by SetDetailState and read by SetDetail to decide whether requirement rows and purchase
	/// state are refreshed.
	/// </summary>
	VehicleStorage.VehicleListType currentType;
	/// <summary>
	/// Material slots are pooled across cards. SetRequirement hides them all, then SetupMaterials
	/// fills and shows the ones it needs.
	/// </summary>
	List<MaterialItem> requirementItemList;

	Color storageColor = new Color(0.09f, 0.25f, 0.3f, 0.8f);
	Color shopColor = new Color(0.22f, 0.15f, 0.38f, 0.8f);
	/// <summary>
	/// Applied to the model root each time a model is created, so any earlier rotation is reset.
	/// </summary>
	Vector3 defaultAngle = new Vector3(0, -180, 0);

	/// <summary>
	/// For example, level 3 of max 10 shows as "3 /10".
	/// </summary>
	string levelFormat = "{0} /{1}";

	bool isModelPreview;
	/// <summary>
	/// ClearDetail sets both ids to -1, and the click handlers treat -1 as no vehicle selected.
	/// </summary>
	int battleIndex, vehiclePartId, vehicleId;

	void Start()
	{
		PreviewModelBtn.onClick.AddListener(ClickPreviewModel);
		PreviewGridBtn.onClick.AddListener(ClickPreviewGrid);
		trashcanBtn.onClick.AddListener(ClickTrashcanBtn);
		purchaseBtn.onClick.AddListener(ClickPurchaseBtn);
		chooseBtn.onClick.AddListener(ClickChooseBtn);
		buyNowBtn.onClick.AddListener(ClickPurchaseBtn);
	}

	void OnEnable ()
	{
		IAPController.Instance.PurchaseSeccessEvent += PurchasedCallback;
	}

	void OnDisable ()
	{
		// The null check lets the panel be disabled even after the controller instance is gone.
		if (IAPController.Instance != null)
			IAPController.Instance.PurchaseSeccessEvent -= PurchasedCallback;
		
		// Hiding the gem area and closing the guide here means the panel reopens without the last
		// shop card's leftovers.
		gemAreaObj.SetActive(false);
		guide.Close();
	}

	public void SetBattleIndex(int index)
	{
		battleIndex = index;
	}

	public void SetDetailState(VehicleStorage.VehicleListType type)
	{
		currentType = type;
		SwitchButtons (type == VehicleStorage.VehicleListType.Storage);

		// Cached on first use from the property panel.
		if (propertyBg == null)
			propertyBg = propertyRect.GetComponent<Image>();

		guide.Close();
		gemAreaObj.SetActive(false);

		if (type == VehicleStorage.VehicleListType.Storage)
		{
			propertyBg.color = storageColor;
			requireItemRoot.parent.gameObject.SetActive(false);
			// The bottom offset is 80 in storage and 160 in the shop, leaving room for the
			// requirement row that only the shop shows.
			propertyRect.offsetMin = new Vector2 (propertyRect.rect.xMin, 80);

			UICameraBgController.Instance.EnableBackground(UICameraBgType.VehicleStorage);
		}
		else
		{
			propertyBg.color = shopColor;		
			requireItemRoot.parent.gameObject.SetActive(true);
			propertyRect.offsetMin = new Vector2 (propertyRect.rect.xMin, 160);

			UICameraBgController.Instance.EnableBackground(UICameraBgType.VehicleShop);
		}
	}

	public void SetDetail(VehicleItemCard card)
	{
		orthoRoot.gameObject.SetActive(false);
		purchaseMask.SetActive(false);

		// A null card only blanks the text fields and returns.
		if (card == null)
		{
			SetupProperty(null);
			return;
		}

		// The previous model is removed before the new card's model is loaded into the same root.
		if (vehicleModelTemp != null)
			Destroy (vehicleModelTemp);

		currentItemCard = card;
		vehiclePartId = card.PlayerMech.Vehicle.PlayerPartId;
		vehicleId = card.PlayerMech.Vehicle.Id;

		// Purchase state and requirement rows exist only in shop mode.
		if (currentType == VehicleStorage.VehicleListType.Shop)
		{
			CheckPurchaseBtn();
			SetRequirement();
		}
		
		SetupProperty(card);
		PreviewModel();
	}

	public void ClearDetail ()
	{
		// A model still loading is cancelled with its loading indicator.
		if (setupVehicleCoroutine != null)
			StopCoroutine(setupVehicleCoroutine);
		loadingCycleObj.SetActive(false);

		if (vehicleModelTemp != null)
			Destroy (vehicleModelTemp);

		currentItemCard = null;

		vehiclePartId = -1;
		vehicleId = -1;
	}

	/// <summary>
	/// Shows the loading indicator and yields one frame so it can appear before the model is
	/// instantiated. Then it clones the pooled prefab keyed by Vehicle.Model, parents it under the
	/// preview root and mounts attachments through MechArmsSetup. Clearing setupVehicleCoroutine at
	/// the end lets PreviewModel and ClearDetail stop only a load that is still running.
	/// </summary>
	IEnumerator CreateVehicle (PlayerMech playerMech)
	{
        loadingCycleObj.SetActive(true);
        yield return null;

        vehicleModelTemp = GameObject.Instantiate (VehiclePool.Instance.Pool[playerMech.Vehicle.Model]);
        vehicleModelTemp.SetActive (true);

        // The preview root is found once, by tag and its "MechRoot" child, and then cached.
        if (vehicleModelRoot == null)
			vehicleModelRoot = GameObject.FindGameObjectWithTag ("VehicleStoragePreview").transform.Find ("MechRoot");

		vehicleModelRoot.localRotation = Quaternion.Euler (defaultAngle);
		vehicleModelTemp.transform.SetParent (vehicleModelRoot);
		vehicleModelTemp.transform.localScale = Vector3.one;
		vehicleModelTemp.transform.localRotation = Quaternion.identity;
		vehicleModelTemp.transform.localPosition = Vector3.zero;
		armsSetup = vehicleModelTemp.GetComponent<MechArmsSetup> ();
		UIController.Instance.SetupMechAttachment (playerMech, armsSetup);

        loadingCycleObj.SetActive(false);
        if (!vehicleModelRoot.gameObject.activeInHierarchy)
			vehicleModelRoot.gameObject.SetActive (true);

		setupVehicleCoroutine = null;
	}

	/// <summary>
	/// A vehicle that can't be bought gets a disabled button, a mask and the required level from
	/// LevelLimit in place of the build text.
	/// </summary>
	void CheckPurchaseBtn ()
	{
		var canPurchase = currentItemCard.CanPurchase();

		purchaseBtn.enabled = canPurchase;
		purchaseMask.SetActive (!canPurchase);
		BuildTextObj.SetActive(canPurchase);
		
		if (canPurchase)
			switchColor.SwitchOn ();
		else
		{
			switchColor.SwitchOff();
			requireLvText.text = currentItemCard.LevelLimit.ToString ();
		}
	}



	/// <summary>
	/// Only the first claim item's amount and ID are passed to the hangar guide. The guide is
	/// closed when there are no claim items.
	/// </summary>
	void SetRequirement ()
	{
		if (requirementItemList != null)
		for(int i = 0; i < requirementItemList.Count; i++)
			requirementItemList[i].gameObject.SetActive (false);
		
		SetupMaterials(currentItemCard.VehicleShopData.Requirement);
		
		if (currentItemCard.VehicleShopData.ClaimItmes != null)
			guide.Init (currentItemCard.VehicleShopData.ClaimItmes [0].Amount, currentItemCard.VehicleShopData.ClaimItmes [0].ID, "Go to the hangar to redeem the vehicle");
		else
			guide.Close();
	}


	/// <summary>
	/// IDs below 1000 are currencies, cast to CurrencyType, and IDs above 1000 are materials. An
	/// empty array returns early and leaves the visibility from the previous card. Each iteration
	/// resets which buttons and areas are shown, so the last requirement's kind decides the final
	/// layout. A PromoPrice below 1 scales currency amounts and truncates them: 500 at 0.8 gives
	/// 400, and 99 at 0.5 gives 49.
	/// </summary>
	void SetupMaterials(CraftRequirementItem[] requirements)
	{
		var count = requirements.Length;

		if (count <= 0) return;
		
		if (requirementItemList == null)
			requirementItemList = new List<MaterialItem> ();
		
		// Setup Require Materials
		for(int i = 0; i < count; i++)
		{
			int id = requirements[i].ID;
			int amount = requirements[i].Amount;

			// Material slots are created, hidden, while the pool has no entry at the requirement
			// index, so slot i always matches requirement i, also after a currency.
			if (id > 1000)
			{
				while (i >= requirementItemList.Count)
				{
					var requireItem = GameObject.Instantiate(requireItemPrefab, requireItemRoot);

					requireItem.transform.localScale = Vector3.one; // UI scales are crazy
					requireItem.SetActive(false);
					requirementItemList.Add(requireItem.GetComponent<MaterialItem>());
				}
			}

			if (id < 1000 && currentItemCard.VehicleShopData.PromoPrice < 1)
			{
				amount = (int)(amount * currentItemCard.VehicleShopData.PromoPrice) ;
			}
			
			bool isGem = id < 1000;
			
			requireItemRoot.gameObject.SetActive(!isGem);
			purchaseBtn.gameObject.SetActive(!isGem);
			buyNowBtn.gameObject.SetActive(isGem);
			gemAreaObj.SetActive(isGem);

			// The gem amount turns red when the player can't afford the scaled amount.
			if (isGem)
			{
				gemAmountText.text = string.Format("x {0}", amount.ToString());
				gemAmountText.color = GameMain.Instance.Player.IsEnoughCurrency((CurrencyType)id, amount) ? Color.white : Color.red;
			}
			else
				requirementItemList[i].InitRequireAndOwn(id, amount);
		}
	}

	/// <summary>
	/// Sends the purchase request without the balance checks that ClickPurchaseBtn does.
	/// </summary>
	void ClickCraftByGem()
	{
		GameSparksManager.Instance.PurchaseVehicle (currentItemCard.VehicleShopData.MechSetId, battleIndex, OnPurchaseCallback);
	}

	void SetupProperty (VehicleItemCard card)
	{
		infoScrollRect.verticalNormalizedPosition = 1; // reset
		// Enhancements are recalculated before the armor value is read from EnhancedProperty.
		if (card != null)
			card.PlayerMech.CalculateVehicleEnhancements();
		vehicleName.text = card != null ? card.PlayerMech.Vehicle.Name : string.Empty;
		levelText.text = card != null ? string.Format(levelFormat, card.PlayerMech.Vehicle.Level.ToString(), card.PlayerMech.Vehicle.MaxLevel.ToString()) : string.Empty;
		speedCapText.text = card != null ? card.PlayerMech.Vehicle.MaxSpeed.Value.ToString() : string.Empty;
		// Durability is the enhanced max armor plus the armor contributed by equipped attachments.
		durabilityText.text = card != null ? (card.PlayerMech.Vehicle.EnhancedProperty.MaxArmor.FinalValue + MechStatCalculator.Instance.GetMechAttachmentArmor(card.PlayerMech)).ToString () : string.Empty;
		skillText.text = card != null ? card.PlayerMech.Vehicle.VehicleSkill.SkillName : string.Empty;
		gunCapText.text = card != null ? card.PlayerMech.Vehicle.GunCap.ToString() : string.Empty;

		if (card == null)
		{
			speedText.text = string.Empty;
			return;
		}
		
		// The computed speed from MechStatCalculator is shown here, while speedCapText shows the
		// vehicle's max speed.
		speedText.text = MechStatCalculator.Instance.GetVehicleSpeed(card.PlayerMech).ToString();
	}

	void SwitchButtons (bool isStorage)
	{
		trashcanBtn.gameObject.SetActive(isStorage);
		chooseBtn.gameObject.SetActive(isStorage);
		purchaseBtn.gameObject.SetActive(!isStorage);
		// The shop's gem-priced vehicles show it again through SetupMaterials.
		buyNowBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Any earlier load is stopped, so only one coroutine writes vehicleModelTemp and no model is
	/// left orphaned under the root.
	/// </summary>
	void PreviewModel ()
	{
		isModelPreview = true;
		equippableGird.Close();
		CheckVehicleInfoTab(true);

		if (setupVehicleCoroutine != null)
			StopCoroutine(setupVehicleCoroutine);
		
		setupVehicleCoroutine = StartCoroutine(CreateVehicle(currentItemCard.PlayerMech));
	}

	void ClickPreviewModel ()
	{
		// The grid icons are hidden even when the model view is already active.
		orthoRoot.gameObject.SetActive(false);

		if (isModelPreview)	return;

		if (vehiclePartId == -1)
			return;

		PreviewModel();
	}

	void ClickPreviewGrid ()
	{
		if (vehiclePartId == -1) return;

		isModelPreview = false;
		
		CheckVehicleInfoTab(false);
		// Switching to the grid cancels any model still loading, with its loading indicator, and
		// removes the current one.
		if (setupVehicleCoroutine != null)
			StopCoroutine(setupVehicleCoroutine);
		loadingCycleObj.SetActive(false);

		if (vehicleModelTemp != null)
			Destroy(vehicleModelTemp);
		
		equippableGird.SetupGrid(currentItemCard.PlayerMech);
		SetupEquippedIcon();
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so childCount stays stable while old icons are
	/// cleared. Each side's attachments are placed on that side's grid at the cell where they are
	/// equipped.
	/// </summary>
	void SetupEquippedIcon ()
	{
		for (int i = 0; i < orthoRoot.childCount; i++)  Destroy(orthoRoot.GetChild(i).gameObject);
		
		foreach (var sideAttachments in currentItemCard.PlayerMech.EquippedAttachments)
		{
			int count = sideAttachments.Value.Count;
			var parentTransformGrid = equippableGird.GetEquippableGrid(sideAttachments.Key);
			for (int i = 0; i < count; i++)
			{
				// The equippedPart field is reused here as the loop's current attachment.
				equippedPart = sideAttachments.Value[i];

				var orthoIcon = GameObject.Instantiate(orthoPrefab, orthoRoot);
				orthoIcon.transform.localScale = Vector3.one;
				orthoIcon.transform.position = parentTransformGrid.GetEquippedPositionByGridAxis(equippedPart.EquippedGrid);

				var orthoAttachment = orthoIcon.GetComponent<OrthoAttachment>();

				// startX and startY begin at 0, so only negative offsets lower them. For example,
				// grids (0,0), (1,0) and (-1,1) give startX -1, startY 0, max X 1 and max Y 1.
				int startX = 0;
				int startY = 0;

				int max_x_index = equippedPart.Grids.Max(x => x.X);
				int max_y_index = equippedPart.Grids.Max(y => y.Y);

				for (int j = 0; j < equippedPart.Grids.Length; j++) 
				{
					if (startX > equippedPart.Grids[j].X)
						startX = equippedPart.Grids[j].X;
					
					if (startY > equippedPart.Grids[j].Y)
						startY = equippedPart.Grids[j].Y;
				}

				orthoAttachment.Init(UIController.Instance.GetOrthoSprite(equippedPart.Model), startX, startY, max_x_index, max_y_index);
			}
		}

		orthoRoot.gameObject.SetActive(true);
	}

	/// <summary>
	/// Highlights the active tab and dims the other tab's text.
	/// </summary>
	void CheckVehicleInfoTab (bool isPreview)
	{
		previewBtnOn.SetActive(isPreview);
		gridBtnOn.SetActive(!isPreview);
		previewBtnText.color = isPreview ? Color.white : TurboSquad.Constants.Color.DarkTextColor;
		gridBtnText.color = isPreview ? TurboSquad.Constants.Color.DarkTextColor : Color.white;
	}

	void ClickTrashcanBtn ()
	{
		if (vehiclePartId == -1)
			return;
		// Sell rewards are looked up by the vehicle's current level. Confirming the modal calls
		// SendSellVehicle.
		SellPartData sellPartData = new SellDataAssetCreateRequest(currentItemCard.PlayerMech.Vehicle.Id, false).CreatedAsset;
		this.ResourceModalView.ShowMessage(sellPartData.ObtainItems[currentItemCard.PlayerMech.Vehicle.Level], SendSellVehicle, null);
	}

	void SendSellVehicle ()
	{
		GameSparksManager.Instance.SellVehicle (vehicleId, vehiclePartId, OnSellCallBack);
	}

	void ClickPurchaseBtn ()
	{
		if (vehiclePartId == -1) return;

		// Every requirement is checked, and the first shortage shows a warning and stops. Currency
		// uses the same promo scaling as SetupMaterials, so the checked price matches the one
		// displayed.
		for (int i = 0; i < currentItemCard.VehicleShopData.Requirement.Length; i++)
		{
			var id = currentItemCard.VehicleShopData.Requirement[i].ID;
			int amount = currentItemCard.VehicleShopData.Requirement[i].Amount;

			if (id < 1000)
			{
				if (currentItemCard.VehicleShopData.PromoPrice < 1)
				{
					amount = (int)((float)amount * currentItemCard.VehicleShopData.PromoPrice);
				}

				if (!GameMain.Instance.Player.IsEnoughCurrency((CurrencyType)id, amount))
				{
					UIController.Instance.FadeOutModal.ShowWarningMsg("Not Enough Currency");
					return;		
				}
			}
			else if (!GameMain.Instance.Player.IsEnoughItem(id, amount))
			{
				UIController.Instance.FadeOutModal.ShowWarningMsg("Not Enough Material");
				return;
			}
		}
		
		// The tutorial is advanced before the request is sent.
		if (TutorialController.Instance != null)
			TutorialController.Instance.CallNext(purchaseBtn.gameObject);

		GameSparksManager.Instance.PurchaseVehicle(currentItemCard.VehicleShopData.MechSetId, battleIndex, OnPurchaseCallback);
	}

	void ClickChooseBtn ()
	{
		if (vehiclePartId == -1) return;
		// Assigns the selected vehicle to the hangar slot given by battleIndex.
		GameSparksManager.Instance.SetHangarSlot(vehiclePartId, battleIndex, OnChooseCallback);
	}

	void OnChooseCallback (bool success)
	{
		if (success == false) return;
		
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Change:Vehicle:" + this.vehicleId.ToString(), 1f);
		UIController.Instance.TopBarController.ClickBackButton ();
	}

	void OnPurchaseCallback (bool success)
	{
		if (success == false) return;

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Purchase:Vehicle:" + currentItemCard.VehicleShopData.MechSetId.ToString(), 1f);
		// While the SetupVehicle tutorial is pending, its progress is reported first, and
		// TutorialProgressCB navigates back once that completes.
		if (GameMain.Instance.Player.Tutorial.HaveTutorial(TutorialChapter.SetupVehicle))
		{
			GameSparksManager.Instance.TutorialProgress(TutorialProgressCB, true, TutorialChapter.SetupVehicle.ToString(), 8);
		}
		else
		{
			UIController.Instance.TopBarController.ClickBackButton ();
		}

	}

	void TutorialProgressCB()
	{
		UIController.Instance.TopBarController.ClickBackButton();
	}

	void OnSellCallBack (bool success, RewardData[] rewards)
	{
		if (success == false) return;
		
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Sell:Vehicle:" + this.vehicleId.ToString(), 1f);
		UIController.Instance.ItemAcquiredView.ShowRewardList(rewards);

		if (SellCompletedEvent != null)
			SellCompletedEvent();
	}

	/// <summary>
	/// Subscribed to IAPController's purchase event in OnEnable and takes no action.
	/// </summary>
	void PurchasedCallback (bool success)
	{
	}
}
