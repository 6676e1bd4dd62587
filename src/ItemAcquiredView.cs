/*
 * Drives the reward popup, routing each reward to the part detail, the resource detail or the full
 * list, and keeping the buttons consistent with whichever is shown. The state field is the shared
 * switch: CheckButton shows next and skip outside List and close only in List, and
 * CheckRewardState shows just the panel matching the state. Multiple rewards are paged one at a
 * time through rewardIndex until next runs past the last one or skip is pressed, and both end in
 * the list. A single reward shows its detail with the close button directly.
 */
using GameAnalyticsSDK;
using GameSparks.Api.Requests;
using GameSparks.Core;
using Mech.Data;
using System;
using System.Collections.Generic;
using TurboSquad;
using UnityEngine;
using UnityEngine.UI;
using Util;
using uGUIPanelManager;

public class ItemAcquiredView : ModalBackEvent {

    /// <summary>
    /// Attachment and Item page one reward at a time; List is the final step, where only closing
    /// remains.
    /// </summary>
    private enum ChestRewardState
    {
        Attachment,
        Item,
        List
    }

    #region // SF

    [SerializeField]
    private AcquiredPartDetail acquiredPartDetail;
    [SerializeField]
    private AcquiredResourceDetail acquiredResourceDetail;
    [SerializeField]
    private AcquiredRewardList acquiredRewardList;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Button nextBtn;
    [SerializeField]
    private Button skipBtn;
    [SerializeField]
    private Button closeBtn;

    private ChestRewardState state;
    private RewardData[] rewards;
    private TweenScale tweenScale;
    private int rewardIndex;

    #endregion // SF

    #region // Game flow method

    /// <summary>
    /// Button listeners are added once, when the component starts.
    /// </summary>
    private void Start()
    {
        this.nextBtn.onClick.AddListener(ClickNext);
        this.skipBtn.onClick.AddListener(ClickSkip);
        this.closeBtn.onClick.AddListener(ClickClose);
    }

    public void ShowChestRewards(RewardData[] rewards)
    {
        this.acquiredPartDetail.gameObject.SetActive(false);
        this.acquiredResourceDetail.gameObject.SetActive(false);
        this.acquiredRewardList.gameObject.SetActive(false);

        // Check and show
        MultipleRewards(rewards);
        uGUIManager.instance.SetPanelStateInst(gameObject.name, PanelState.Show, true, false, true);
    }

    public void ShowRewardList(RewardData[] rewards)
    {
        this.acquiredPartDetail.gameObject.SetActive(false);
        this.acquiredResourceDetail.gameObject.SetActive(false);
        this.acquiredRewardList.gameObject.SetActive(false);

        this.rewards = rewards;

        this.transform.GetChild(0).gameObject.SetActive(true);

        // Check and show
        uGUIManager.instance.SetPanelStateInst(gameObject.name, PanelState.Show, true, false, false);

        // Skips paging entirely and goes straight to the list.
        ClickSkip();
    }

    public void ShowRewards(RewardData[] rewards)
    {
        this.acquiredPartDetail.gameObject.SetActive(false);
        this.acquiredResourceDetail.gameObject.SetActive(false);
        this.acquiredRewardList.gameObject.SetActive(false);
        // rewards needs at least one entry, since the single-reward branch reads rewards[0].
        if (rewards.Length > 1)
        {
            // Check and show
            MultipleRewards(rewards);
        }
        else
        {
            // Check and show
            SingleReward(rewards[0]);
        }

        uGUIManager.instance.SetPanelStateInst(gameObject.name, PanelState.Show, true, false, false);
    }

    private void MultipleRewards(RewardData[] rewards)
    {
        if (this.tweenScale == null) { this.tweenScale = this.titleText.GetComponent<TweenScale>(); }

        this.rewards = rewards;
        this.rewardIndex = 0;

        InitItemAcquiredView();
    }

    private void SingleReward(RewardData reward)
    {
        if (this.tweenScale == null) { this.tweenScale = this.titleText.GetComponent<TweenScale>(); }

        // Same id split as paging: below 1000 or above 40000 is a resource, such as 500 or 40010;
        // 1000 through 40000 is a part or vehicle.
        if (reward.Id < 1000
            || reward.Id > 40000)
        {
            this.acquiredResourceDetail.InitItem(reward);
        }
        else
        {
            this.acquiredPartDetail.InitDetail(reward);
        }

        // State becomes List so only close shows, but CheckRewardState is not called: the detail
        // panel activates itself in its init method, and the list stays hidden from the reset at
        // the top of the caller.
        state = ChestRewardState.List;
        CheckButton();
    }

    public void InitItemAcquiredView()
    {
        ShowRewardData();
    }

    /// <summary>
    /// Back navigation goes through the close button's listeners, so it follows the same tutorial
    /// and hide steps.
    /// </summary>
    public override void BackEvent()
    {
        this.closeBtn.onClick.Invoke();   
    }

    #region // Tutorial helper

    public GameObject GetNextBtn()
    {
        return this.nextBtn.gameObject;
    }

    public GameObject GetCloseBtn()
    {
        return this.closeBtn.gameObject;
    }

    #endregion // Tutorial helper

    #endregion // Game flow method

    #region // Button click method
    private void ShowRewardData()
    {
        if ((rewards[rewardIndex].Id < 1000)
            || (rewards[rewardIndex].Id > 40000))
        {
            state = ChestRewardState.Item;
            this.acquiredResourceDetail.InitItem(rewards[rewardIndex]);
        }
        else
        {
            state = ChestRewardState.Attachment;
            this.acquiredPartDetail.InitDetail(rewards[rewardIndex]);
        }

        CheckButton();
        CheckRewardState();
    }

    /// <summary>
    /// With 3 rewards, indices 0 to 2 page normally; the next press makes rewardIndex 3, which
    /// exceeds Length - 1 and switches to the list.
    /// </summary>
    private void ClickNext()
    {
        this.rewardIndex++;
        if (this.rewardIndex > this.rewards.Length - 1)
        {
            ClickSkip();
            return;
        }
        // During a tutorial with a current chapter, this logs a design event named from the
        // chapter and its step; the chapter string must parse as a TutorialChapter name or
        // Enum.Parse throws.
        if (TutorialController.Instance != null)
        {
            var chapter = GameMain.Instance.Player.Tutorial.GetCurrentChapter();
            if (!String.IsNullOrEmpty(chapter))
            {
                var step = UIController.Instance.GetTutorialStep((TutorialChapter)Enum.Parse(typeof(TutorialChapter), chapter), "TokenChestNextBtn");
                GameAnalytics.NewDesignEvent($"Tutorial:{chapter}:{step}", 1f);
            }
        }

        ShowRewardData();
    }

    /// <summary>
    /// Ends paging: retitles the view, switches to List, fills the reward list and tells the
    /// tutorial that the next button was used.
    /// </summary>
    private void ClickSkip()
    {
        if (this.tweenScale == null) { this.tweenScale = this.titleText.GetComponent<TweenScale>(); }

        this.tweenScale.ResetToBeginning();
        this.tweenScale.Play();

        this.titleText.text = "ITEM ACQUIRED!!";
        state = ChestRewardState.List;
        CheckButton();
        CheckRewardState();

        this.acquiredRewardList.InitRewardList(this.rewards);
        if (TutorialController.Instance != null) { TutorialController.Instance.CallNext(this.nextBtn.gameObject); }
    }

    private void ClickClose()
    {
        // Tutorial advancement and analytics happen before the panel hides.
        if (TutorialController.Instance != null) { TutorialController.Instance.CallNext(this.closeBtn.gameObject); }

        if (TutorialController.Instance != null)
        {
            var chapter = GameMain.Instance.Player.Tutorial.GetCurrentChapter();
            if (!String.IsNullOrEmpty(chapter))
            {
                var step = UIController.Instance.GetTutorialStep((TutorialChapter)Enum.Parse(typeof(TutorialChapter), chapter), "AcquiredViewCloseBtn");
                GameAnalytics.NewDesignEvent($"Tutorial:{chapter}:{step}", 1f);
            }
        }

        uGUIManager.instance.SetPanelStateInst(gameObject.name, PanelState.Hide, true, false, true);
    }
    #endregion // Button click method

    #region // Util method
    private void CheckButton()
    {
        this.nextBtn.gameObject.SetActive(state != ChestRewardState.List);
        this.skipBtn.gameObject.SetActive(state != ChestRewardState.List);
        this.closeBtn.gameObject.SetActive(state == ChestRewardState.List);
    }

    private void CheckRewardState()
    {
        this.acquiredPartDetail.gameObject.SetActive(state == ChestRewardState.Attachment);
        this.acquiredResourceDetail.gameObject.SetActive(state == ChestRewardState.Item);
        this.acquiredRewardList.gameObject.SetActive(state == ChestRewardState.List);
    }
    #endregion // Util method
}
