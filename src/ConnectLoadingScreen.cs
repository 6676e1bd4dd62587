/*
 * Reference-counts pending loading requests to drive a blocking overlay. LoadingRequest and
 * LoadingCompleted move the count, and CheckLoadingCount turns the background on when the count
 * rises above zero and off when it returns to zero. The spinner icon appears only after a short
 * delay. A 15-second coroutine closes the screen and offers a timeout modal if loading never
 * finishes. Instance is assigned in Awake, so callers depend on this object having woken first.
 */
using System.Collections;
using UnityEngine;

public class ConnectLoadingScreen : MonoBehaviour
{
    public static ConnectLoadingScreen Instance;
    public bool IsLoading;

    [SerializeField] private GameObject alphaBg;
    [SerializeField] private GameObject loadingIcon;

    [SerializeField] private float delayShowIconTime = 0.2f;

    private Coroutine showIconCoroutine;
    private Coroutine restartGameCoroutine;
    private WaitForSeconds waitForSeconds;
    private readonly WaitForSeconds forceCloseSeconds = new WaitForSeconds(15);

    private int loadingCount;

    private void Awake()
    {
        Instance = this;
    }

    public void LoadingRequest()
    {
        loadingCount++;
        CheckLoadingCount();
    }

    public void LoadingCompleted()
    {
        loadingCount--;
        CheckLoadingCount();
    }

    public void ForceCloseLoadingScreen()
    {
        loadingCount = 0;
        CheckLoadingCount();
    }
    
    /// <summary>
    /// Example: two requests raise the count to 2, and only the first turns the overlay on. One
    /// completion leaves it at 1 with the overlay up, and the second reaches 0 and closes it.
    /// </summary>
    private void CheckLoadingCount()
    {
        if(restartGameCoroutine != null)
        {
            StopCoroutine(restartGameCoroutine);
        }

        // Surplus completions clamp to zero here, so a stray LoadingCompleted cannot leave the
        // count negative and swallow the next request.
        if (loadingCount < 0)
        {
            loadingCount = 0;
        }

        if(loadingCount > 0 && !alphaBg.activeInHierarchy)
        {
            IsLoading = true;
            alphaBg.SetActive(true);

            if(showIconCoroutine == null && !loadingIcon.activeInHierarchy)
            {
                showIconCoroutine = StartCoroutine(ShowLoadingIcon());
            }

            restartGameCoroutine = StartCoroutine(RestartGame());
        }
        else if (loadingCount == 0)
        {
            IsLoading = false;
            
            if(showIconCoroutine != null)
            {
                StopCoroutine(showIconCoroutine);
            }
            showIconCoroutine = null;

            CloseLoadingScreen();
        }
    }

    IEnumerator ShowLoadingIcon()
    {
        // The wait object is built once, on first use, so later edits to delayShowIconTime are not
        // picked up.
        if (waitForSeconds == null)
        {
            waitForSeconds = new WaitForSeconds(delayShowIconTime);
        }
        yield return waitForSeconds;
        loadingIcon.SetActive(true);
        showIconCoroutine = null;
    }

    IEnumerator RestartGame()
    {
        yield return forceCloseSeconds;

        // Without a UIController the modal is skipped, but the screen is still force-closed.
        if(UIController.Instance != null)
        {
            UIController.Instance.ModalView.ShowModal("timeout", () => {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Exobot_Login");
            });
        }

        ForceCloseLoadingScreen();
        restartGameCoroutine = null;
    }

    private void CloseLoadingScreen()
    {
        alphaBg.SetActive(false);
        loadingIcon.SetActive(false);
    }
}
