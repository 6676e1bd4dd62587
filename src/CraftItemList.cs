/*
 * Builds the scrollable crafting list from an array of craft data and drives the detail panel for
 * the selected entry. When sorting is requested, it puts a header row before each new enhancement
 * group. SetupList first parks every existing row under a separate holder object. It then reuses
 * those rows in order, creating new ones from the prefabs only when the pool runs out, and
 * reattaches each one to the list root at the next sibling index. The itemNum, itemTypeNum and
 * siblingIndex fields are shared cursors that SetupItemType and SetupItem advance.
 */
using Mech.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftItemList : MonoBehaviour
{
    /// <summary>
    /// Detail panel; its craft-success event refreshes the owned amount of the selected row only.
    /// </summary>
    [SerializeField]
    private CraftItemDetail craftItemDetail = null;

    [Header("Prefab")]
    [SerializeField]
    private GameObject typePrefab = null;
    [SerializeField]
    private GameObject itemPrefab = null;

    [Header("List")]
    [SerializeField]
    private ScrollRect scrollRect = null;
    [SerializeField]
    private RectTransform listRoot = null;

    [Header("Filter Btn")]
    [SerializeField]
    private Button weaponFilter = null;
    [SerializeField]
    private Button armorFilter = null;
    [SerializeField]
    private Button modFilter = null;

    [SerializeField]
    private SwitchColor weaponBtnColor = null;
    [SerializeField]
    private SwitchColor armorBtnColor = null;
    [SerializeField]
    private SwitchColor modBtnColor = null;

    /// <summary>
    /// Searched by filter type in the two button getters; the three Button fields above are the
    /// ones wired to click handlers.
    /// </summary>
    [SerializeField]
    private CraftFilterTypeButton[] filterBtns = null;

    /// <summary>
    /// Enhancement types that already got a header in the current SetupList pass; enhancer and
    /// equipment data share it, so one type yields at most one header per pass.
    /// </summary>
    private List<EnhanceType> enhanceTypeList = null;

    /// <summary>
    /// Row pool: only the first itemNum entries belong to the current list, the rest stay parked
    /// under temporaryRoot.
    /// </summary>
    private List<CraftItem> itemList = new List<CraftItem>();
    private List<CraftItemType> itemTypeList = new List<CraftItemType>();
    private CraftItem currentItem = null;
    /// <summary>
    /// Parking parent for unused rows, kept outside listRoot so they drop out of the visible list.
    /// </summary>
    private Transform temporaryRoot = null;
    private int itemTypeNum = 0;
    private int itemNum = 0;
    /// <summary>
    /// Shared by header and item rows, so they interleave in the order the setup calls are made.
    /// </summary>
    private int siblingIndex = 0;

    private void Start()
    {
        // Subscribed here and removed in OnDestroy, so the detail panel holds no handler after
        // this list is gone.
        craftItemDetail.OnCraftSuccess += UpdateCraftItemOwn;

        weaponFilter.onClick.AddListener(FilterWeapon);
        armorFilter.onClick.AddListener(FilterArmor);
        modFilter.onClick.AddListener(FilterMod);
    }

    private void OnDestroy()
    {
        craftItemDetail.OnCraftSuccess -= UpdateCraftItemOwn;
        // The holder of the parked entries is a scene root of its own, so it goes with the list.
        if (temporaryRoot != null)
        {
            Destroy(temporaryRoot.gameObject);
        }
    }

    public void SetupList(CraftItemData[] datas, bool sort)
    {
        // Created on the first call and kept for later calls; ClearList needs it as the parent to
        // park rows under.
        if (temporaryRoot == null)
        {
            temporaryRoot = new GameObject("CraftListTemporary").transform;
        }

        ClearList();

        scrollRect.verticalNormalizedPosition = 1f;
        // Scrolling stays off while the craft tutorial is still pending.
        scrollRect.enabled = !GameMain.Instance.Player.Tutorial.HaveTutorial(TutorialChapter.Craft);

        // Cursors are reset before the null check, so a null array leaves an empty list with every
        // row parked.
        enhanceTypeList = null;
        siblingIndex = 0;
        itemTypeNum = 0;
        itemNum = 0;

        if (datas == null)
        {
            return;
        }

        // Weapon attachments are added with no header. Enhancers are grouped by their first
        // attachment enhancement, and other equipment by its first vehicle enhancement. For
        // example, sorted input [Ammo enhancer, Ammo enhancer, Thruster enhancer] gives header
        // Ammo, item, item, header Thruster, item, at sibling indices 0 to 4. Grouping follows
        // input order: a type met again later gets no second header.
        for (int i = 0; i < datas.Length; i++)
        {
            if (datas[i].EquippableAttachment is WeaponAttachment)
            {
                SetupItem(datas[i]);
            }
            else if (datas[i].EquippableAttachment is AttachmentEnhancer)
            {
                SetupEnhancer(datas[i], sort);
            }
            else // Equipment
            {
                SetupEquipment(datas[i], sort);
            }
        }

        // The first row built is selected, so the detail panel never shows a stale entry after a
        // non-empty setup.
        if (itemNum > 0)
        {
            SelectItem(itemList[0]);
        }
    }

    public void InitDetailState()
    {
        craftItemDetail.DisplayStatsOrModel(true);
    }

    public void ClearDetailModel()
    {
        craftItemDetail.ClearModel();
    }

    /// <summary>
    /// A null item is ignored and the previous selection is kept; otherwise the old frame is
    /// cleared before the new one is lit.
    /// </summary>
    public void SelectItem(CraftItem item)
    {
        if(item == null)
        {
            return;
        }

        if(currentItem != null)
        {
            currentItem.EnableSelectedFrame(false);
        }

        currentItem = item;
        currentItem.EnableSelectedFrame(true);
        craftItemDetail.InitDetail(item.GetEquippableAttachment(), item.GetRequirement());
    }

    /// <summary>
    /// Passes true only to the highlight that matches the type; any other filter type passes false
    /// to all three.
    /// </summary>
    public void UpdateFilterBtnState(CraftingView.FilterType type)
    {
        weaponBtnColor.Switch(type == CraftingView.FilterType.Weapon);
        armorBtnColor.Switch(type == CraftingView.FilterType.Armor);
        modBtnColor.Switch(type == CraftingView.FilterType.Mod);
    }

    public void UpdateCraftItemOwn()
    {
        if(currentItem == null)
        {
            return;
        }

        currentItem.UpdateAmount();
    }   

    /// <summary>
    /// Returns the first matching button, or null; a warning is logged only when the array exists
    /// but has no armor entry.
    /// </summary>
    public Button GetFilterArmorBtn()
    {
        if(filterBtns == null)
        {
            return null;
        }

        for (int i = 0; i < filterBtns.Length; i++)
        {
            if (filterBtns[i].GetFilterType() == CraftingView.FilterType.Armor)
            {
                return filterBtns[i].GetButton();
            }
        }
        Debug.LogWarning("Not Found Armor Button");
        return null;
    }

    public Button GetFilterWeaponBtn()
    {
        if(filterBtns == null)
        {
            return null;
        }

        for (int i = 0; i < filterBtns.Length; i++)
        {
            if (filterBtns[i].GetFilterType() == CraftingView.FilterType.Weapon)
            {
                return filterBtns[i].GetButton();
            }
        }
        Debug.LogWarning("Not Found Weapon Button");
        return null;
    }

    /// <summary>
    /// Searches the whole pool, parked rows included, and returns the first row whose id matches.
    /// </summary>
    public Transform GetWeaponItem(int id)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].GetCraftItemId() == id)
            {
                return itemList[i].transform;
            }
        }
        Debug.LogWarning("Invalid Id: " + id);
        return null;
    }
    

    /// <summary>
    /// Filters first, then points the tutorial prompt at the row found by the search, so the search
    /// runs on the newly filtered list.
    /// </summary>
    private void FilterWeapon()
    {
        UIController.Instance.CraftView.FilterAttachmentType(CraftingView.FilterType.Weapon);

        // Both must hold: the current chapter name equals Craft and the Craft tutorial is still
        // pending.
        if (GameMain.Instance.Player.Tutorial.GetCurrentChapter() == TutorialChapter.Craft.ToString() &&
            GameMain.Instance.Player.Tutorial.HaveTutorial(TutorialChapter.Craft))
        {
            Transform target = UIController.Instance.CraftView.HelpTutorialSearch("CraftSelect:10202");
            TutorialController.Instance.SetPromptPos(target.transform);
        }
    }

    private void FilterArmor()
    {
        // Unlike FilterWeapon, the prompt moves to the weapon filter button before filtering.
        if (GameMain.Instance.Player.Tutorial.GetCurrentChapter() == TutorialChapter.Craft.ToString() &&
            GameMain.Instance.Player.Tutorial.HaveTutorial(TutorialChapter.Craft))
        {
            TutorialController.Instance.SetPromptPos(weaponFilter.transform);
        }

        UIController.Instance.CraftView.FilterAttachmentType(CraftingView.FilterType.Armor);
    }

    private void FilterMod()
    {
        if (GameMain.Instance.Player.Tutorial.GetCurrentChapter() == TutorialChapter.Craft.ToString() && 
            GameMain.Instance.Player.Tutorial.HaveTutorial(TutorialChapter.Craft))
        {
            TutorialController.Instance.SetPromptPos(weaponFilter.transform);
        }

        UIController.Instance.CraftView.FilterAttachmentType(CraftingView.FilterType.Mod);
    }

    private void SetupEnhancer(CraftItemData data, bool sort)
    {
        if (enhanceTypeList == null)
        {
            enhanceTypeList = new List<EnhanceType>();
        }

        AttachmentEnhancer enhancer = (AttachmentEnhancer)data.EquippableAttachment;

        // The header title is the enhance value cast to EnhanceTitle by position, so value 3 reads
        // "Ammo".
        if (sort && !enhanceTypeList.Contains(enhancer.AttachmentEnhancement.Enhancements[0].Enhance))
        {
            EnhanceTitle title = (EnhanceTitle)enhancer.AttachmentEnhancement.Enhancements[0].Enhance;
            SetupItemType(UIController.Instance.GetAttachmentSketchSprite(enhancer.AttachmentEnhancement.Enhancements[0].Enhance), 
                            title.ToString());

            enhanceTypeList.Add(enhancer.AttachmentEnhancement.Enhancements[0].Enhance);
        }

        SetupItem(data);
    }

    private void SetupEquipment(CraftItemData data, bool sort)
    {
        if (enhanceTypeList == null)
        {
            enhanceTypeList = new List<EnhanceType>();
        }

        EquippableAttachment attachment = data.EquippableAttachment;

        // Equipment with a null enhancement array gets no header and sits under whichever group
        // came before it.
        if (sort && attachment.VehicleEnhancement.Enhancements != null 
            && !enhanceTypeList.Contains(attachment.VehicleEnhancement.Enhancements[0].Enhance))
        {
            EnhanceTitle title = (EnhanceTitle)attachment.VehicleEnhancement.Enhancements[0].Enhance;
            EnhanceType type = EnhanceType.None;

            if (attachment.VehicleEnhancement.Enhancements.Length >= 1)
            {
                type = attachment.VehicleEnhancement.Enhancements[0].Enhance;
            }

            SetupItemType(UIController.Instance.GetAttachmentSketchSprite(type), title.ToString());

            enhanceTypeList.Add(attachment.VehicleEnhancement.Enhancements[0].Enhance);
        }

        SetupItem(data);
    }

    /// <summary>
    /// Reuses the pooled header at itemTypeNum or instantiates a new one, then advances both
    /// cursors.
    /// </summary>
    private void SetupItemType(Sprite sprite, string name)
    {
        if (itemTypeNum >= itemTypeList.Count)
        {
            CraftItemType itemType = Instantiate(typePrefab, listRoot).GetComponent<CraftItemType>();
            itemTypeList.Add(itemType);
        }
        else
        {
            itemTypeList[itemTypeNum].transform.SetParent(listRoot);
        }

        itemTypeList[itemTypeNum].Init(sprite, name);
        itemTypeList[itemTypeNum].transform.SetSiblingIndex(siblingIndex);
        itemTypeNum++;
        siblingIndex++;
    }

    private void SetupItem(CraftItemData data)
    {
        // The tutorial event component is added only when a row is first created, so a reused row
        // keeps whatever it got at creation.
        if(itemNum >= itemList.Count)
        {
            GameObject itemObject = Instantiate(itemPrefab, listRoot);
            if (GameMain.Instance.Player.Tutorial.HaveTutorial(TutorialChapter.Craft))
            {
                itemObject.AddComponent<TutorialSendEvent>().Init("CraftSelect:10202");
            }
            CraftItem item = itemObject.GetComponent<CraftItem>();
            itemList.Add(item);

        }
        else
        {
            itemList[itemNum].transform.SetParent(listRoot);
        }

        // Init runs on every pass, so reused rows are refilled with the new data.
        itemList[itemNum].Init(data);
        itemList[itemNum].transform.SetSiblingIndex(siblingIndex);
        itemNum++;
        siblingIndex++;
    }

    /// <summary>
    /// Only reparents rows; their data stays until SetupItem or SetupItemType reinitialises them.
    /// </summary>
    private void ClearList()
    {
        int length = itemList.Count;
        for (int i = 0; i < length; i++)
        {
            itemList[i].transform.SetParent(temporaryRoot);
        }

        length = itemTypeList.Count;
        for (int i = 0; i < length; i++)
        {
            itemTypeList[i].transform.SetParent(temporaryRoot);
        }
    }

    /// <summary>
    /// Member names are shown as header text, and their order must match EnhanceType values for the
    /// cast.
    /// </summary>
    private enum EnhanceTitle
    {
        None,
        Reactor,
        Plating,
        Ammo,
        QuickDraw,
        Explosion,
        Thruster
    }
}
