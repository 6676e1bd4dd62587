/*
 * Hangar screen controller: Open shows the inventory, bottom bar and, unless an item is to be
 * selected first, the parts layout panel, then starts the parts layout init. Both the parts layout
 * and inventory report back through InitCB callbacks hooked up in Start, and only when both have
 * reported does the screen fire the tutorial trigger and equip animation check, once per Open. It
 * also maps tutorial keywords to the Transforms the tutorial points at, and routes the back
 * action.
 */
using Mech.Data;
using System;
using UnityEngine;

public class HangarScreen : ScreenBase
{
    /// <summary>
    /// Tag strings grouped under named structs so other code can refer to them by name.
    /// </summary>
    public struct PanoramicView
    {
        public const string PreviewTag = "PanoramicView";
    }

    public struct HangarMechPreview
    {
        public const string PreviewTag = "HangarMechPreview";
        public const string MechRootPath = "MechRoot";
        public const string CameraPath = "MainCamera";
    }

    public PartsLayoutManager PartsLayoutManager;
    public InventoryManager InventoryManager;
    public ItemDetailPanel ItemDetailPanel;
    public BottomBarController BottomBarController;
    public MaterialDetailPanel MaterialDetailPanel;
    public VehicleDetailPanel VehicleDetailPanel;
    public UpgradeVehicleView UpgradeVehicleView;


    /// <summary>
    /// Set when each manager reports init finished; reset on every OpenHangarRoom.
    /// </summary>
    bool checkInv = false;
    bool checkParts = false;
    bool isSelectItemFirst = false;

    /// <summary>
    /// Subscribes once, so the callbacks stay hooked for later Open calls too.
    /// </summary>
    void Start()
    {
        PartsLayoutManager.InitCB += CheckPartsLayoutInit;
        InventoryManager.InitCB += CheckInventoryInit;
    }

    /// <summary>
    /// objs[0], if given, must be an InventoryManager.InventoryType and objs[1] an int item ID; a
    /// wrong type throws on the cast.
    /// </summary>
    public override void Open(params object[] objs)
    {
        UIController.Instance.TopBarController.SetTopBarType(TopBarController.TopBarType.Hangar);
        CheckTutorial = true;

        if (objs.Length >= 1)
        {
            InventoryManager.KeepInventoryType((InventoryManager.InventoryType)objs[0]);
        }

        if (objs.Length >= 2)
        {
            InventoryManager.AssignItem((int)objs[1]);
            isSelectItemFirst = true;
        }

        OpenHangarRoom();
    }

    /// <summary>
    /// Hides every hangar panel, including the "UpgradeParts" and "SellParts" panels looked up by
    /// name.
    /// </summary>
    public override void Close()
    {
        UIController.Instance.TopBarController.SetTopBarType(TopBarController.TopBarType.Default);

        uGUIPanelManager.uGUIManager.SetPanelState(PartsLayoutManager.gameObject.name, uGUIPanelManager.PanelState.Hide, true, false, true);
        uGUIPanelManager.uGUIManager.SetPanelState(InventoryManager.gameObject.name, uGUIPanelManager.PanelState.Hide, true, false, true);
        uGUIPanelManager.uGUIManager.SetPanelState(ItemDetailPanel.gameObject.name, uGUIPanelManager.PanelState.Hide, true, false, true);
        uGUIPanelManager.uGUIManager.SetPanelState(BottomBarController.gameObject.name, uGUIPanelManager.PanelState.Hide, true, false, true);

        uGUIPanelManager.uGUIManager.SetPanelState(MaterialDetailPanel.gameObject.name, uGUIPanelManager.PanelState.Hide, true, false, true);
        uGUIPanelManager.uGUIManager.SetPanelState(VehicleDetailPanel.gameObject.name, uGUIPanelManager.PanelState.Hide, true, false, true);
        uGUIPanelManager.uGUIManager.SetPanelState(UpgradeVehicleView.gameObject.name, uGUIPanelManager.PanelState.Hide, true, false, true);
        uGUIPanelManager.uGUIManager.SetPanelState("UpgradeParts", uGUIPanelManager.PanelState.Hide, true, false, true);
        uGUIPanelManager.uGUIManager.SetPanelState("SellParts", uGUIPanelManager.PanelState.Hide, true, false, true);
    }

    void OpenHangarRoom()
    {
        checkInv = false;
        checkParts = false;

        if (!isSelectItemFirst)
        {
            uGUIPanelManager.uGUIManager.SetPanelState(PartsLayoutManager.gameObject.name, uGUIPanelManager.PanelState.Show, true, false, false);
        }
        else
        {
            // With an item selected first the parts panel is not shown, so its init is treated as
            // already done and only the inventory callback is awaited.
            checkParts = true;
        }

        uGUIPanelManager.uGUIManager.SetPanelState(InventoryManager.gameObject.name, uGUIPanelManager.PanelState.Show, true, false, false);
        uGUIPanelManager.uGUIManager.SetPanelState(BottomBarController.gameObject.name, uGUIPanelManager.PanelState.Show, true, false, false);

        // The item-first mode lasts for this opening only.
        isSelectItemFirst = false;

        PartsLayoutManager.Init();
    }

    void CheckPartsLayoutInit()
    {
        checkParts = true;
        CheckInit();
    }

    void CheckInventoryInit()
    {
        checkInv = true;
        CheckInit();
    }

    bool CheckTutorial = true;

    /// <summary>
    /// CheckTutorial is set true on each Open and cleared here, so the trigger fires at most once
    /// per Open even if a callback fires again.
    /// </summary>
    void CheckInit()
    {
        if (checkInv && checkParts && CheckTutorial)
        {
            UIController.Instance.CallTutorialTrigger(false);
            UIController.Instance.CheckShowEquipAnim();
            CheckTutorial = false;
        }
    }

    public void EnableCanvasGroupOnPartsLayout(bool enable)
    {
        PartsLayoutManager.EnableEquippedAttachmentCanvasGroup(enable);
    }

    /// <summary>
    /// Missing targets for Mod, Shield, Weapon or Grid keywords stop the running tutorial;
    /// UnequipGun returns its result as is, and an unknown keyword only logs a warning and returns
    /// null.
    /// </summary>
    public override Transform HelpTutorialSearch(string keyword)
    {
        if (keyword == "Mod")
        {
            Transform target = InventoryManager.GetModAttachment();
            if (target == null)
            {
                if (TutorialController.Instance != null)
                {
                    TutorialController.Instance.Stop();
                }
                return null;
            }
            return target;
        }
        else if (keyword == "Shield")
        {
            Transform target = InventoryManager.GetShieldAttachment();
            if (target == null)
            {
                if (TutorialController.Instance != null)
                {
                    TutorialController.Instance.Stop();
                }
                return null;
            }
            return target;
        }
        else if (keyword == "Weapon;10202")
        {
            // The text after the semicolon is parsed as the item ID.
            int itemID = int.Parse(keyword.Split(';')[1]);
            Transform target = InventoryManager.GetWeaponAttachment(itemID);
            if (target == null)
            {
                if (TutorialController.Instance != null)
                {
                    TutorialController.Instance.Stop();
                }
                return null;
            }
            return target;
        }
        else if (keyword == "UnequipGun;10101")
        {
            int itemID = int.Parse(keyword.Split(';')[1]);
            return PartsLayoutManager.GetEquippedWeaponGrid(itemID);
        }
        else if (keyword == "Grid;1;1_0" || keyword == "Grid;1;1_1" || keyword == "Grid;4;1_0")
        {
            // "Grid;side;x_y": for "Grid;4;1_0" the side is (EquipSide)4 and the axis is (1, 0).
            string[] keywordParts = keyword.Split(';');
            string[] axisParts = keywordParts[2].Split('_');

            EquipSide side = (EquipSide)int.Parse(keywordParts[1]);
            GridAxis gridAxis = new GridAxis(int.Parse(axisParts[0]), int.Parse(axisParts[1]));
            Transform target = PartsLayoutManager.GetEquipModGridPos(side, gridAxis);
            if (target == null)
            {
                if (TutorialController.Instance != null)
                {
                    TutorialController.Instance.Stop();
                }
                return null;
            }
            return target;
        }
        else if (keyword == "TopBackBtn")
        {
            return UIController.Instance.TopBarController.GetBackBtn();
        }
        else if (keyword == "UpgradeViewCloseBtn")
        {
            return UIController.Instance.LevelUpModalView.GetCloseBtn();
        }
        else
        {
            Debug.LogWarning("Invalid Keyword: " + keyword);
        }
        return null;
    }

    /// <summary>
    /// An open vehicle preview is closed first; only without one does back go through the top bar.
    /// </summary>
    protected override void ScreenBackProcess()
    {
        if (PartsLayoutManager.IsPreviewVehicle)
        {
            PartsLayoutManager.ClickClosePreviewBtn();
        }
        else
        {
            UIController.Instance.TopBarController.ClickBackButton();
        }
    }
}
