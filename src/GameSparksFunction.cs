/*
 * Sends a GameSparks device authentication request with the given display name; on success it logs
 * the script data, user ID and new-player flag, and otherwise logs an error line. The response is
 * only logged, never stored.
 */
using GameSparks.Api.Requests;
using UnityEngine;

public class GameSparksFunction : MonoBehaviour
{
    public void DeviceAuthentication(string displayName = "Pilot001")
    {
        new GameSparks.Api.Requests.DeviceAuthenticationRequest()
            .SetDisplayName(displayName)
            .Send((response) => {
                if (!response.HasErrors)
                {
                    Debug.Log(response.ScriptData.JSON);
                    Debug.Log("userID:" + response.UserId);
                    Debug.Log("newPlayer:" + response.NewPlayer);
                    Debug.Log("Device Authenticated...");
                }
                else
                {
                    Debug.Log("Error Authenticating Device...");
                }
            });
    }

}
