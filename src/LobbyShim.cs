// Temporary, until issue 5 joins the lobby (UIController.cs and its LobbyManager): the members MatchmakingUIControl
// calls, so the matchmaking UI builds and runs on a plain canvas. Delete this file when the lobby is merged.
using UnityEngine;

public class UIController : MonoBehaviour
{
    public static UIController Instance;

    public LobbyManager LobbyManager { get; private set; }

    void Awake()
    {
        Instance = this;
        LobbyManager = GetComponentInChildren<LobbyManager>(true);
    }

    void OnDestroy()
    {
        Instance = null;
    }
}

public class LobbyManager : MonoBehaviour
{
    /// <summary>The lobby's battle button follows the search (issue 5).</summary>
    public void CheckBattleBtn()
    {
    }
}
