/*
 * Builds the player level-up panel in a callback chain. ShowLevelUp resets the display and
 * requests level rewards. SetRewards keeps them on success and then requests the vehicle shop
 * list. SetUnlockList applies the rewards and lists every vehicle and crafted part unlocked at
 * this level. The level and rewards fields carry state between these calls. Title and item views
 * are pooled, reused by index and ordered by sibling index; Close hides them all before running
 * the lobby follow-ups.
 */
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using Mech.Data;
using TurboSquad;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelUpModalView : ModalBackEvent
{
    private List<UnlockTitle> unlockTitles = new List<UnlockTitle>();
    private List<UnLockItem> unlockItems = new List<UnLockItem>();

    [SerializeField] private GameObject unlockTitlePrefab;
    [SerializeField] private GameObject unlockPrefab;
    [SerializeField] private Transform root;

    [SerializeField] private GameObject unlockText;
    [SerializeField] private Text newLevelText;
    [SerializeField] private Text metalAmountText;
    [SerializeField] private Text tokenAmountText;
    [SerializeField] private Button finishBtn;
    [SerializeField] private ScrollRect scrollRect;

    private string strZero = "0";
    private RewardData[] rewards;
    /// <summary>
    /// Kept so the shop-list callback can filter unlocks for the level being shown.
    /// </summary>
    private int level;

    private void Start()
    {
        finishBtn.onClick.AddListener(Close);
    }

    public void ShowLevelUp(int newLevel)
    {
        // Scrolls the unlock list back to its start for each new level-up.
        scrollRect.horizontalNormalizedPosition = 0;
        newLevelText.text = newLevel.ToString();
        this.level = newLevel;
        // Zeros stay on screen until the rewards arrive. They remain if no matching reward comes
        // back, and an earlier level's rewards are forgotten.
        metalAmountText.text = strZero;
        tokenAmountText.text = strZero;
        rewards = null;

        GameSparksManager.Instance.ReceiveLevelUpReward(SetRewards);

        uGUIPanelManager.uGUIManager.instance.SetPanelStateInst(gameObject.name, uGUIPanelManager.PanelState.Show, true);
    }

    public override void BackEvent()
    {
        finishBtn.onClick?.Invoke();
    }

    void SetRewards(bool success, RewardData[] datas)
    {
        if (success)
        {
            rewards = datas;
        }
        // The shop list is requested even when rewards fail, so unlocks still appear with zero
        // amounts.
        GameSparksManager.Instance.GetVehicleShopList(SetUnlockList);
    }

    void SetUnlockList(VehicleShopData[] datas)
    {
        if (rewards != null)
        {
            SetupReward();
        }

        int unlockItemIndex = 0;
        int unlockTitleIndex = 0;

        // Order within root: vehicle title, vehicles, parts title, parts. Example: 2 vehicles and
        // 1 part place them at 0, 1–2, 3 and 4.
        int index = 0; //For siblingindex

        if (datas != null && datas.Length != 0)
        {
            // Keeps only vehicles whose unlock level equals the level being shown.
            datas = datas.Where(x => x.UnlockLv == this.level).ToArray();

            //SetTitle
            if (datas.Length != 0)
            {
                if (unlockTitles.Count <= unlockTitleIndex)
                {
                    UnlockTitle title = Instantiate(unlockTitlePrefab, root).GetComponent<UnlockTitle>();
                    unlockTitles.Add(title);
                }

                unlockTitles[unlockTitleIndex].SetTitle(true);
                unlockTitles[unlockTitleIndex].transform.SetSiblingIndex(index);
                unlockTitleIndex++;

                index++;
            }

            for (int i = 0; i < datas.Length; i++)
            {
                if (unlockItemIndex >= unlockItems.Count)
                {
                    GameObject instance = Instantiate(unlockPrefab, root);
                    instance.transform.localScale = Vector3.one;
                    UnLockItem item = instance.GetComponent<UnLockItem>();
                    unlockItems.Add(item);
                }

                MechVehicle vehicle = new Util.VehicleDataAssetCreateRequest(datas[i].MechId).CreatedAsset;

                unlockItems[unlockItemIndex].UnlockVehicle(vehicle);
                unlockItems[unlockItemIndex].transform.SetSiblingIndex(index);
                unlockItemIndex++;
                index++;
            }
        }

        // Parts come from craft requirements whose level requirement matches this level, not from
        // the shop list.
        CraftRequirement[] craftRequirement = GameMain.Instance.CraftRequirements.Where(x => x.LevelRequirement == this.level).ToArray();
        int length = craftRequirement.Length;
        unlockText.SetActive(length > 0);

        if (length > 0)
        {
            // The parts title uses the next pool slot: slot 0 when no vehicle title was placed,
            // otherwise slot 1.
            if (unlockTitles.Count <= unlockTitleIndex)
            {
                UnlockTitle title = Instantiate(unlockTitlePrefab, root).GetComponent<UnlockTitle>();
                unlockTitles.Add(title);
            }

            unlockTitles[unlockTitleIndex].SetTitle(false);
            unlockTitles[unlockTitleIndex].transform.SetSiblingIndex(index);
            index++;
        }
        for (int i = 0; i < length; i++)
        {
            if (unlockItemIndex >= unlockItems.Count)
            {
                GameObject instance = Instantiate(unlockPrefab, root);
                instance.transform.localScale = Vector3.one;
                UnLockItem item = instance.GetComponent<UnLockItem>();
                unlockItems.Add(item);
            }

            EquippableAttachment attachment = new Util.EquippableAttachmentDataAssetCreateRequest(craftRequirement[i].ID).CreatedAsset;

            unlockItems[unlockItemIndex].UnlockAttachment(attachment);
            unlockItems[unlockItemIndex].transform.SetSiblingIndex(index);
            unlockItemIndex++;
            index++;
        }
    }

    void SetupReward()
    {
        // Only the Metal and Token currency ids are shown; other reward ids are ignored. Each
        // match also logs an analytics source event.
        for (int i = 0; i < rewards.Length; i++)
        {
            if (rewards[i].Id == (int)CurrencyType.Metal)
            {
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Metal", rewards[i].Amount, "Reward", "LevelUp");
                metalAmountText.text = rewards[i].Amount.ToString();
            }
            else if (rewards[i].Id == (int)CurrencyType.Token)
            {
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Token", rewards[i].Amount, "Reward", "LevelUp");
                // Adds to the running token total that Close later animates through
                // ShowReceivedTokenAnim.
                GameMain.Instance.LastReceivedToken += rewards[i].Amount;
                tokenAmountText.text = rewards[i].Amount.ToString();
            }
        }
    }

    private void Close()
    {
        // Pooled views are only deactivated, so the next show can reuse them.
        for (int i = 0; i < unlockItems.Count; i++)
        {
            unlockItems[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < unlockTitles.Count; i++)
        {
            unlockTitles[i].gameObject.SetActive(false);
        }

        // The tutorial trigger fires only when a tutorial controller exists and the lobby is the
        // current screen.
        if(TutorialController.Instance != null && UIController.Instance.GetCurrentScreenObj() == UIController.Instance.LobbyManager.gameObject)
        {
            UIController.Instance.CallTutorialTrigger();
        }

        // Checks for a league-up before hiding this panel.
        GameMain.Instance.Player.CheckLeagueUp();
        UIController.Instance.LobbyManager.LobbyTokenAnimControl.CheckLoginLevel = true;
        UIController.Instance.LobbyManager.LobbyTokenAnimControl.ShowReceivedTokenAnim();
        uGUIPanelManager.uGUIManager.instance.SetPanelStateInst(gameObject.name, uGUIPanelManager.PanelState.Hide, true);
    }
}
