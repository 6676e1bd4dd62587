using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One group of five leagues in the league table: the rank points it starts at ("--" when unknown), coloured
/// up to the player's group, and its title coloured for the player's own group.
/// </summary>
public class LeagueStructureItem : MonoBehaviour
{
    /// <summary>1 for leagues 1 to 5, 2 for 6 to 10...</summary>
    [SerializeField] private int leagueGroup;
    [SerializeField] private Text titleText;
    [SerializeField] private Text rankText;

    private Color passRpColor;
    private Color currentTitleColor;

    public void SetColorData(Color passRp, Color currentTitle)
    {
        passRpColor = passRp;
        currentTitleColor = currentTitle;
    }

    public void Init(int lowerRank, int playerLeagueGroup)
    {
        rankText.text = lowerRank < 0 ? "--" : lowerRank.ToString();
        rankText.color = leagueGroup <= playerLeagueGroup ? passRpColor : Color.white;
        titleText.color = leagueGroup == playerLeagueGroup ? currentTitleColor : Color.white;
    }
}
