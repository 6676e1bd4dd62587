/*
 * Craft screen that builds one CraftItemData per GameMain craft requirement in Start, pairing each
 * with an attachment created from the requirement's ID, then filters and sorts that array by type
 * to feed CraftItemList. Awake records the child panel names so Open can show them and Close can
 * hide them through the panel manager. Opening always resets the filter to Weapon;
 * FilterAttachmentType switches it later. Every list getter overwrites the shared filterDats field
 * and returns it.
 */
using System.Linq;
using UnityEngine;
using EquippableAttachment = Mech.Data.EquippableAttachment;
using WeaponAttachment = Mech.Data.WeaponAttachment;
using AttachmentEnhancer = Mech.Data.AttachmentEnhancer;

public class CraftingView : ScreenBase
{
	public CraftItemList CraftItemList;

	public override void Open(params object[] objs){
		OpenCraftView();
	}

	void Awake()
	{
		// Names are captured here, before Open or Close use them to address the child panels.
		childPanelCount = transform.childCount;
		strChildNames = new string[childPanelCount];

		for (int i = 0; i < childPanelCount; i++) {
			strChildNames[i] = transform.GetChild(i).name;
		}
	}

	void Start()
	{
		CraftItemList.InitDetailState();

		CraftRequirement req = null;
		EquippableAttachment attachment = null;
		int reqLength = GameMain.Instance.CraftRequirements.Length;
		craftItemDatas = new CraftItemData[reqLength];

		for (int i = 0; i < reqLength; i++) {
			req = GameMain.Instance.CraftRequirements[i];
			// Each requirement's ID is used to create its attachment, so craftItemDatas keeps the
			// same order and length as GameMain.Instance.CraftRequirements.
			attachment = new Util.EquippableAttachmentDataAssetCreateRequest(req.ID,false).CreatedAsset;
			craftItemDatas[i] = new CraftItemData(attachment, req);
		}

		UIController.Instance.CraftReady();
	}

	public override void Close()
	{
		UICameraBgController.Instance.Close();
		CraftItemList.InitDetailState();

		for (int i = 0; i < childPanelCount; i++) {
			uGUIPanelManager.uGUIManager.instance.SetPanelStateInst(strChildNames[i], uGUIPanelManager.PanelState.Hide, true, false, true);
		}
	}

	public override Transform HelpTutorialSearch(string keyword)
	{
		// Only this exact keyword is matched; the number after the colon is parsed and passed to
		// GetWeaponItem.
		if (keyword == "CraftSelect:10202") {
			string id = keyword.Split(':')[1];
			int weaponId = 0;
			if (int.TryParse(id, out weaponId)) {
				return CraftItemList.GetWeaponItem(weaponId);
			} else {
				Debug.Log("Invalid keyword: " + keyword);
				return null;
			}
		} else if (keyword == "AcquiredViewCloseBtn") {
			return UIController.Instance.ItemAcquiredView.GetCloseBtn().transform;
		} else if (keyword == "TopBackBtn") {
			return UIController.Instance.TopBarController.GetBackBtn();
		}
		Debug.LogWarning("Invalid Keyword: " + keyword);
		return null;
	}

	void OpenCraftView()
	{
		for (int i = 0; i < childPanelCount; i++) {
            uGUIPanelManager.uGUIManager.instance.SetPanelStateInst(strChildNames[i], uGUIPanelManager.PanelState.Show, true,false,false);
        }
		UICameraBgController.Instance.EnableBackground(UICameraBgType.CraftDetail);
		currentType = FilterType.Weapon;
		FilterAttachmentList();
		UIController.Instance.CallTutorialTrigger(false);
	}

	public void FilterAttachmentType(FilterType type)
	{
		currentType = type;
		FilterAttachmentList();
	}

	void FilterAttachmentList()
	{
		switch (currentType) {
			case FilterType.Weapon:
				SetupWeaponList();
				break;
			case FilterType.Armor:
				SetupArmorList();
				break;
			case FilterType.Mod:
				SetupEnhancerList();
				break;
			// All, or any other value, sets up no list, but the filter button state is still
			// updated.
			default:
				break;
		}

		CraftItemList.UpdateFilterBtnState(currentType);
	}

	void SetupWeaponList()
	{
		CraftItemList.SetupList(GetWeaponList(), true);
	}

	void SetupArmorList()
	{
		CraftItemList.SetupList(GetArmorList(), true);
	}

	void SetupEnhancerList()
	{
		CraftItemList.SetupList(GetEnhancerList(), true);
	}

	protected override void ScreenBackProcess()
	{
		UIController.Instance.TopBarController.ClickBackButton();
	}

	public CraftItemData[] GetWeaponList()
	{
		filterDats = craftItemDatas.Where(x => x.EquippableAttachment is WeaponAttachment).ToArray();

		// Sorts by LevelRequirement ascending: levels 3 and 5 give -1, 5 and 3 give 1, equal
		// levels give 0.
		System.Array.Sort(filterDats,
			(x, y) => x.Requirement.LevelRequirement <= y.Requirement.LevelRequirement ? x.Requirement.LevelRequirement >= y.Requirement.LevelRequirement ? 0 : -1 : 1);

		return filterDats;
	}

	public CraftItemData[] GetArmorList()
	{
		// Armor is every attachment that is neither a weapon nor an enhancer.
		filterDats = craftItemDatas.Where(x => !(x.EquippableAttachment is WeaponAttachment) && !(x.EquippableAttachment is AttachmentEnhancer)).ToArray();

		System.Array.Sort(filterDats,
			(x,y) => {
				// The primary key is the numeric value of the first vehicle enhancement type, with
				// ties broken by LevelRequirement ascending; each armor entry needs at least one
				// enhancement.
				int xi = (int)x.EquippableAttachment.VehicleEnhancement.Enhancements[0].Enhance;
				int yi = (int)y.EquippableAttachment.VehicleEnhancement.Enhancements[0].Enhance;

				if (xi > yi) {
					return 1;
				} else if (xi < yi) {
					return -1;
				} else
				{
					if (x.Requirement.LevelRequirement > y.Requirement.LevelRequirement) {
						return 1;
					} else if (x.Requirement.LevelRequirement < y.Requirement.LevelRequirement) {
						return -1;
					} else
					{
						return 0;
					}
				}
			}
		);

		return filterDats;
	}

	public CraftItemData[] GetEnhancerList()
	{
		filterDats = craftItemDatas.Where(x => x.EquippableAttachment is AttachmentEnhancer).ToArray();

		System.Array.Sort(filterDats,
			(x, y) => 
				{
					// Same ordering as armor but on the first attachment enhancement, read after
					// casting to AttachmentEnhancer, which the Where filter guarantees.
					int xi = (int)((AttachmentEnhancer)x.EquippableAttachment).AttachmentEnhancement.Enhancements[0].Enhance;
					int yi = (int)((AttachmentEnhancer)y.EquippableAttachment).AttachmentEnhancement.Enhancements[0].Enhance;

					if (xi > yi) {
						return 1;
					} else if (xi < yi) {
						return -1;
					} else
					{
						if (x.Requirement.LevelRequirement > y.Requirement.LevelRequirement) {
							return 1;
						} else if (x.Requirement.LevelRequirement < y.Requirement.LevelRequirement) {
							return -1;
						} else
						{
							return 0;
						}
					}
				}
		);

		return filterDats;
	}

	public enum FilterType
	{
		Weapon,
		Armor,
		Mod,
		All
	}

	int childPanelCount;

	CraftItemData[] craftItemDatas;
	/// <summary>
	/// Holds the latest filtered result; each getter replaces it with a new array, so a previously
	/// returned array is not changed by later calls.
	/// </summary>
	CraftItemData[] filterDats;

	string[] strChildNames;

	FilterType currentType;
}
