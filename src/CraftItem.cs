/*
 * Shows one craftable attachment as a list entry: Init fills the icon, grid sprite, rarity
 * background, name, owned count and level lock from a CraftItemData, and the stored data then
 * backs the getters and UpdateAmount. Clicking the entry hands it to the craft list's SelectItem.
 * While the Craft tutorial chapter is current, the click also advances the tutorial with this
 * object. Init must run before UpdateAmount or the getters, since they read itemData.
 */
using Mech.Data;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CraftItem : MonoBehaviour
{
	[SerializeField]
	Image icon;
	[SerializeField]
	Image gridIcon;
	[SerializeField]
	Image background;

	[SerializeField]
	GameObject selectedFrameObj;

	[SerializeField]
	Text nameText;
	[SerializeField]
	Text ownText;

	[SerializeField]
	GameObject lockObj;
	[SerializeField]
	Text lockText;

	[SerializeField]
	Color bgCraftColor = Color.black;
	[SerializeField]
	Color bgDefaultColor = Color.white;

	Image bgImage;

	CraftItemData itemData;
	Button button;

	StringBuilder strBuilder = new StringBuilder();
	string strOwnFormat = "Own: ";
	string strZero = "0";

	void Start() {
		button = GetComponent<Button>();
		button.onClick.AddListener(ClickEvent);
	}

	/// <summary>
	/// Init the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public void Init(CraftItemData data) {
		itemData = data;

		// Set icon and grid sprite.
		icon.sprite = UIController.Instance.GetEquipmentSprite(data.EquippableAttachment.Model);
		gridIcon.sprite = UIController.Instance.GetGridStyleSprite(data.EquippableAttachment.GridStyle);

		// Set background color.
		if (data.EquippableAttachment is WeaponAttachment) {
			// Weapons always take the first rarity color; other attachments index by Level - 1, so
			// Level 1 maps to index 0.
			background.color = TurboSquad.Constants.RarityColor.EnhancerRarityColor[0];
		}
		else {
			background.color = TurboSquad.Constants.RarityColor.EnhancerRarityColor[data.EquippableAttachment.Level - 1];
		}

		// Set can craft or not.
		if (bgImage == null) {
			bgImage = GetComponent<Image>();
		}

		bgImage.color = data.Requirement.Available ? bgCraftColor : bgDefaultColor;

		// Set name.
		nameText.text = data.EquippableAttachment.Name;

		// Set own count.
		UpdateAmount();

		// Locked only when LockByLvl is set and the player is below the requirement; e.g.
		// requirement 10 with player level 7 shows the lock with the text 10.
		if (!data.Requirement.LockByLvl || (GameMain.Instance.Player.Level >= data.Requirement.LevelRequirement)) {
			// Unlock
			lockObj.SetActive(false);
		}
		else {
			// Can't craft by lvl.
			lockObj.SetActive(true);
			lockText.text = data.Requirement.LevelRequirement.ToString();
		}
		gameObject.SetActive(true);
	}

	public void UpdateAmount()
	{
		// Clears the reused builder so repeated calls don't append onto the previous text.
		strBuilder.Length = 0;
		strBuilder.Append(strOwnFormat);

		// A null inventory shows "Own: 0"; otherwise every inventory part whose Id equals this
		// attachment's Id is counted, so duplicates each add one.
		if (GameMain.Instance.Player.InventoryParts == null) {
			ownText.text = strBuilder.Append(strZero).ToString();
		}
		else {
			int count = GameMain.Instance.Player.InventoryParts.Where(x => x.Id == itemData.EquippableAttachment.Id).Count();
			ownText.text = strBuilder.Append(count.ToString()).ToString();
		}
	}

	public EquippableAttachment GetEquippableAttachment()
	{
		return itemData.EquippableAttachment;
	}

	public CraftRequirement GetRequirement()
	{
		return itemData.Requirement;
	}

	public void EnableSelectedFrame(bool enable)
	{
		selectedFrameObj.SetActive(enable);
	}

	public int GetCraftItemId()
	{
		return itemData.EquippableAttachment.Id;
	}

	void ClickEvent()
	{
		UIController.Instance.CraftView.CraftItemList.SelectItem(this);

		if (TutorialController.Instance != null) {
			if (TutorialController.Instance.GetCurrentTutorialName() == TutorialChapter.Craft.ToString()) {
				TutorialController.Instance.CallNext(this.gameObject);
			}
		}
	}
}
