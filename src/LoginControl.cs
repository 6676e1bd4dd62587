using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Signs in with the device and reads the player's profile, once the game data is ready, then loads the lobby.</summary>
public class LoginControl : MonoBehaviour
{
    public static LoginControl Instance;

    [SerializeField] private GameSparksFunction gameSparksFunction;
    [SerializeField] private string lobbyScene = "Exobot_Lobby";

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    public void Init()
    {
        gameSparksFunction.DeviceAuthentication();
        GameSparksManager.Instance.GetPlayerData(success =>
        {
            GameMain.Instance.IsAlreadyLogin = success;
            if (success) SceneManager.LoadScene(lobbyScene);
        });
    }
}
