using UnityEngine;

namespace DraraVan
{
    /// <summary>The battle's one-time tips: each is shown once (remembered in PlayerPrefs) and may pause the game until closed.</summary>
    public class BattleTip : MonoBehaviour
    {
        public enum TipDefine
        {
            HowToPlay,
            BattleGoal,
            AttachmentDestructible
        }

        public static BattleTip Instance;

        /// <summary>The tips' panels, in TipDefine order.</summary>
        [SerializeField]
        private GameObject[] tipPanels;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public bool IsWatchedTip(TipDefine tip)
        {
            return PlayerPrefs.GetInt(WatchedKey(tip), 0) == 1;
        }

        public void ShowTip(TipDefine tip, bool isPaused)
        {
            PlayerPrefs.SetInt(WatchedKey(tip), 1);
            tipPanels[(int)tip].SetActive(true);
            if (isPaused)
                Time.timeScale = 0;
        }

        /// <summary>The tips' close button: hides them and lets the game go on.</summary>
        public void CloseTip()
        {
            foreach (GameObject panel in tipPanels)
                panel.SetActive(false);
            Time.timeScale = 1;
        }

        private static string WatchedKey(TipDefine tip)
        {
            return "BattleTip" + tip;
        }
    }
}
