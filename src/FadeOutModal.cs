/*
 * Shows a message panel and starts a coroutine that hides it once showTime seconds have passed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A short warning that shows for showTime seconds; a new one replaces it.</summary>
public class FadeOutModal : MonoBehaviour
{
    [SerializeField] private GameObject panel;
    [SerializeField] private Text messageText;
    [SerializeField] private float showTime = 1.5f;

    private Coroutine hideCoroutine;

    public void ShowWarningMsg(string msg)
    {
        messageText.text = msg;
        panel.SetActive(true);

        // Stopping the pending hide restarts the countdown: a message shown 1 s into a 1.5 s wait
        // stays a full 1.5 s instead of vanishing 0.5 s later.
        if (hideCoroutine != null)
            StopCoroutine(hideCoroutine);
        hideCoroutine = StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        yield return new WaitForSeconds(showTime);
        panel.SetActive(false);
        // Cleared so that a later call does not try to stop a finished coroutine.
        hideCoroutine = null;
    }
}
