/*
 * Drives the matchmaking search UI through a static Instance that is set in Awake and cleared in
 * OnDestroy. SearchMatch asks MatchmakingControl for a match and starts a coroutine that shows the
 * elapsed seconds once per second. After 300 ticks the coroutine calls SearchMatchTimeout, which
 * fires the cancel button's click listeners. Cancelling, disabling the cancel button or pausing
 * the app stops that coroutine.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using DraraVan;

namespace TurboSquad
{
    public class MatchmakingUIControl : MonoBehaviour
    {
        #region MonoBehaviour
        void Awake()
        {
            MatchmakingUIControl.Instance = this;

            // Prebuilds "1s" to "300s" so that each tick of the counter reuses a string, and the
            // array length sets the timeout in seconds.
            for(int i = 0; i < secondsText.Length; i++)
            {
                secondsText[i] = string.Format("{0}s", i + 1);
            }
        }

        void OnDestroy()
        {
            MatchmakingUIControl.Instance = null;
        }

        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                CancelSearchMatch();
            }
        }
        #endregion
        public static MatchmakingUIControl Instance;

        [SerializeField]
        private Button cancelSearchMatchButton;
        [SerializeField]
        private Text searchMatchSecNumber;
        [SerializeField]
        private Text searchMatchEST;

        private Coroutine searchCountCoroutine;
        private readonly string[] secondsText = new string[300];
        private string ESTTextFormat = "[EST. {0}s]";
        
        //開始搜查
        public void SearchMatch()
        {
            this.cancelSearchMatchButton.interactable = true;

            MatchmakingControl.Instance.RequestMatch();
            UIController.Instance.LobbyManager.CheckBattleBtn();

            // Stops any earlier counter so that repeated searches do not run two timers writing to
            // the same label.
            if (searchCountCoroutine != null)
            {
                base.StopCoroutine(searchCountCoroutine);
            }
            //搜查計時
            searchCountCoroutine = base.StartCoroutine
            (
                this.StartMatchSearchCount()
            );

            this.UpdateESTNumber("-");
        }

        //取消搜查
        public void CancelSearchMatch()
        {
            MatchmakingControl.Instance.CancelMatchRequest();
            UIController.Instance.LobbyManager.CheckBattleBtn();
            this.StopSearchTimeoutJob();
        }

        public void DisableCancelSearchMatchButton()
        {
            this.cancelSearchMatchButton.interactable = false;
            this.StopSearchTimeoutJob();
        }

        public void SearchMatchTimeout()
        {
            // Runs whatever listeners are attached to the cancel button, the same path a player
            // click takes.
            this.cancelSearchMatchButton.onClick.Invoke();
            this.StopSearchTimeoutJob();
        }

        private void StopSearchTimeoutJob()
        {
            if (searchCountCoroutine != null)
            {
                base.StopCoroutine(searchCountCoroutine);
            }
        }

        /// <summary>
        /// Shows "1s" at once and then moves to the next label each second, so the timeout comes
        /// about 300 seconds after the search starts.
        /// </summary>
        private IEnumerator StartMatchSearchCount()
        {
            var sec = 0;
            var waitFor1Sec = new WaitForSeconds(1);
            while (sec < this.secondsText.Length)
            {
                this.searchMatchSecNumber.text = this.secondsText[sec];
                yield return waitFor1Sec;
                sec++;
            }

            SearchMatchTimeout();
        }

        /// <summary>
        /// Passing "-" makes the label read "[EST. -s]".
        /// </summary>
        public void UpdateESTNumber(string number)
        {
            this.searchMatchEST.text = string.Format(ESTTextFormat, number);
        }
    }
}
