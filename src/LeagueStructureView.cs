/*
 * Fills the league-structure panel: each item slot gets the lower rank of every fifth league entry
 * and the player's league group, then the panel is shown through the panel manager by this
 * object's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueStructureView : MonoBehaviour
{
    [SerializeField] LeaderboardStructData leagueStructData;

    [SerializeField] private UnityEngine.UI.Button closeBtn;
    [SerializeField] private LeagueStructureItem[] items;

    [SerializeField] private Color leaguePassRpColor = Color.white;
    [SerializeField] private Color currentLeagueTitleColor = Color.white;

    private bool isFirstSetColor;

    // Start is called before the first frame update
    void Start()
    {
        closeBtn.onClick.AddListener(CloseLeagueStructureView);
    }

    public void OpenLeagueStructureView()
    {
        // Colours are pushed to the items only on the first open of this instance.
        if(!isFirstSetColor)
        {
            for (int i = 0; i < items.Length; i++)
            {
                items[i].SetColorData(leaguePassRpColor, currentLeagueTitleColor);
            }

            isFirstSetColor = true;
        }
        
        // Groups leagues in fives, rounding up: league 7 gives 2, league 5 gives 1, league 0 gives
        // 0.
        int playerLeague = (int)System.Math.Ceiling((double)GameMain.Instance.Player.League / 5);
        // Item i reads key 1 + 5·i (1, 6, 11, …) and receives -1 when that key is missing.
        int leagueKey = 1;
        for (int i = 0; i < items.Length; i++)
        {
            int lowerRank = -1;

            if(leagueStructData.StructData.ContainsKey(leagueKey))
            {
                lowerRank = leagueStructData.StructData[leagueKey].LowerRank;
            }

            items[i].Init(lowerRank, playerLeague);

            leagueKey += 5;
        }

        uGUIPanelManager.uGUIManager.instance.SetPanelStateInst(gameObject.name, uGUIPanelManager.PanelState.Show, true);
    }

    public void CloseLeagueStructureView()
    {
        uGUIPanelManager.uGUIManager.instance.SetPanelStateInst(gameObject.name, uGUIPanelManager.PanelState.Hide, true);
    }
}
