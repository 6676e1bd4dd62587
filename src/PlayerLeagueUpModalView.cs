/*
 * Shows a league-up panel built from the league table entry for the new league: its icon, name and
 * rank range. On a first-time league-up it requests the reward, and its currency icon and amount
 * fill in when the callback arrives. Otherwise the amount stays at the placeholder. Closing hides
 * the panel and raises the lobby's league-check flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLeagueUpModalView : ModalBackEvent
{
    [SerializeField] LeaderboardStructData leagueStructData;

    [SerializeField] private Image leagueIcon;
    [SerializeField] private Image rewardIcon;
    [SerializeField] private Text rewardAmount;
    [SerializeField] private Text leagueName;
    [SerializeField] private Text leagueRange;
    [SerializeField] private Button finishBtn;

    private string strAmountDefault = "--";
    private string strAmountFormat = "+ {0}";
    private string leagueFormat = "{0} - {1}";

    // Start is called before the first frame update
    void Start()
    {
        finishBtn.onClick.AddListener(Close);
    }

    public void ShowLeagueUp(int newLeague, bool firstTime)
    {
        leagueIcon.sprite = UIController.Instance.GetLeagueIcon(newLeague);
        LeagueData leagueData = leagueStructData.StructData[newLeague];
        leagueName.text = leagueData.LeagueName;
        // Example: lower rank 1 and upper rank 10 give "1 - 10".
        leagueRange.text = string.Format(leagueFormat, leagueData.LowerRank.ToString(), leagueData.UpperRank.ToString());
        // Cleared on every show so a previous reward amount is not shown.
        rewardAmount.text = strAmountDefault;

        if(firstTime)
        {
            GameSparksManager.Instance.ReceiveLeagueUpReward(LeagueUpReward);
        }
        uGUIPanelManager.uGUIManager.instance.SetPanelStateInst(gameObject.name, uGUIPanelManager.PanelState.Show, true);
    }

    public override void BackEvent()
    {
        finishBtn.onClick?.Invoke();
    }

    void LeagueUpReward(bool success, RewardData[] rewards)
    {
        // On failure the placeholder amount stays.
        if(!success) { return; }

        // Only the first reward is shown; for example, an amount of 50 becomes "+ 50".
        if(rewards != null && rewards.Length != 0)
        {
            rewardIcon.sprite = UIController.Instance.GetCurrencyIcon(rewards[0].Id);
            rewardAmount.text = string.Format(strAmountFormat, rewards[0].Amount.ToString());
        }
    }

    private void Close()
    {
        uGUIPanelManager.uGUIManager.instance.SetPanelStateInst(gameObject.name, uGUIPanelManager.PanelState.Hide, true);
        UIController.Instance.LobbyManager.LobbyTokenAnimControl.CheckLoginLeague = true;
    }
}
