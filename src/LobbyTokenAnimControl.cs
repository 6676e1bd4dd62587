using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's received-token animation, and the flags the login pop-ups set once closed (upgrade, league,
/// level).
/// </summary>
public class LobbyTokenAnimControl : MonoBehaviour
{
    [HideInInspector] public bool CheckLoginUpgrade;
    [HideInInspector] public bool CheckLoginLeague;
    [HideInInspector] public bool CheckLoginLevel;

    [SerializeField] private GameObject tokenAnim;
    [SerializeField] private Text tokenText;
    [SerializeField] private float showTime = 1.5f;

    /// <summary>Plays the tokens received since the last time (GameMain.LastReceivedToken) and clears them.</summary>
    public void ShowReceivedTokenAnim()
    {
        if (GameMain.Instance.LastReceivedToken <= 0)
            return;

        tokenText.text = "+" + GameMain.Instance.LastReceivedToken;
        GameMain.Instance.LastReceivedToken = 0;
        StartCoroutine(PlayTokenAnim());
    }

    IEnumerator PlayTokenAnim()
    {
        tokenAnim.SetActive(true);
        yield return new WaitForSeconds(showTime);
        tokenAnim.SetActive(false);
    }
}
