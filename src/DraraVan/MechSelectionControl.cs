/*
 * Runs the pre-spawn mech selection panel and its countdown. OpenPanel waits for the given delay,
 * then waits until this player's id property and mech list have arrived. It then fills the
 * buttons, shows the panel, hides the joystick, fire and skill buttons, and starts the countdown.
 * The panel closes either when the player presses a button, which calls SelectMech, or when the
 * countdown ends and AutoSelectMech picks a mech. SelectMech starts the spawn through
 * MechSpawnControl and stops any running countdown.
 */
using System.Collections;
using Mech.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DraraVan
{
    public class MechSelectionControl : MonoBehaviour
    {
        [SerializeField]
        private GameObject panelRoot;

        [SerializeField]
        private Image[] countDownSliders;
        [SerializeField]
        private Button[] mechSelectButtons;
        [SerializeField]
        private RawImage[] mechSelectImages;

        [SerializeField]
        private Text[] mechNames;
        [SerializeField]
        private Text[] mechLevels;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it refers to the live panel or is null.
        /// </summary>
        public static MechSelectionControl Instance;

        public bool IsMechSelected { get; private set; }

        Coroutine countDownCoroutine;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public void OpenPanel(int countDown = 10, float delay = 0f)
        {
            IsMechSelected = false;
            StartCoroutine(DelayOpenPanel(countDown, delay));
        }

        private IEnumerator DelayOpenPanel(int countDown, float delay)
        {
            yield return new WaitForSeconds(delay);

            //Wait for info transfer complete
            while (!PhotonNetwork.player.CustomProperties.ContainsKey("GameSparksPlayerId") 
            || !MatchmakingControl.Instance.PlayerMechs.ContainsKey(PhotonNetwork.player.CustomProperties["GameSparksPlayerId"].ToString())) 
            {
                yield return null;
            }

            InitButtons();

            panelRoot.SetActive(true);

            // Stops an earlier countdown so that only one timer can auto-select.
            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
            }

            GameObject.FindWithTag("Joystick UI").transform.Find("Canvas/Ultimate Joystick Movement/Joystick").gameObject.SetActive(false);
            GameObject.FindWithTag("Main UI").transform.Find("Canvas/LowerRightButtons/FireAllButton").gameObject.SetActive(false);
            GameObject.FindWithTag("Main UI").transform.Find("Canvas/LowerRightButtons/SkillButton").gameObject.SetActive(false);

            countDownCoroutine = StartCoroutine(StartCountDown(countDown));
        }

        private void InitButtons()
        {
            string playerId = PhotonNetwork.player.CustomProperties["GameSparksPlayerId"].ToString();

            // Only logs a missing id; the indexing on the next line still runs.
            if(!MatchmakingControl.Instance.PlayerMechs.ContainsKey(playerId)) Debug.Log("Invalid Id: " + playerId);

            var playerMechs = MatchmakingControl.Instance.PlayerMechs[playerId];
            
            for (int index = 0; index < mechSelectButtons.Length; index++)
            {
                mechSelectButtons[index].interactable = false;
                
                // Slots up to the mech count show that mech; slots beyond it have their image
                // hidden.
                if (index < playerMechs.Length)
                {
                    // Destroyed mechs are greyed out and their button stays disabled from the line
                    // above, and their name and level text are not filled in.
                    if (playerMechs[index].IsDestroyed)
                    {
                        mechNames[index].color = Color.gray;
                        mechSelectImages[index].color = new Color(0.11f, 0.11f, 0.11f, 0.5f);
                    }
                    else
                    {
                        mechNames[index].text = playerMechs[index].Vehicle.Name;
                        mechLevels[index].text = playerMechs[index].Vehicle.Level.ToString();
                        mechSelectButtons[index].interactable = true;
                    }
                }
                else
                {
                    mechSelectImages[index].gameObject.SetActive(false);
                }
            }
        }

        private IEnumerator StartCountDown(int countDown)
        {
            float timepassThrough = 0f;
            int sliderCount = countDownSliders.Length;
            while (timepassThrough <= countDown)
            {
                for (int i = 0; i < sliderCount; i++)
                {
                    // Fill goes linearly from 1 to 0 over countDown seconds; with 10 seconds, 2.5
                    // seconds in gives 0.75.
                    countDownSliders[i].fillAmount = Mathf.Lerp(1, 0, timepassThrough / countDown);
                }

                timepassThrough += Time.deltaTime;
                yield return null;
            }

            // Auto-selection waits until the client is in a Photon room.
            while (!PhotonNetwork.inRoom)
            {
                yield return null;
            }

            AutoSelectMech();

            panelRoot.SetActive(false);
        }

        public void SelectMech(int index)
        {
            // The spawn coroutine runs on MechSpawnControl, so it keeps going after this panel is
            // hidden.
            StartCoroutine(MechSpawnControl.Instance.SpawnPlayerMech(index));

            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
            }

            // The joystick and fire button come back here only once the game has started; the
            // skill button hidden in DelayOpenPanel is not re-enabled here.
            if (MatchmakingControl.Instance.IsGameStarted)
            {
                GameObject.FindWithTag("Joystick UI").transform.Find("Canvas/Ultimate Joystick Movement/Joystick").gameObject.SetActive(true);
                GameObject.FindWithTag("Main UI").transform.Find("Canvas/LowerRightButtons/FireAllButton").gameObject.SetActive(true);
            }

            IsMechSelected = true;
            panelRoot.SetActive(false);
        }

        private void AutoSelectMech()
        {
            string playerId = PhotonNetwork.player.CustomProperties["GameSparksPlayerId"].ToString();
            var playerMechs = MatchmakingControl.Instance.PlayerMechs[playerId];
            int selectIndex = 0;
            // Picks the first mech that is not destroyed; when every mech is destroyed, index 0
            // stays selected.
            for (int i = 0; i < playerMechs.Length; i++)
            {   
                if (playerMechs[i].IsDestroyed == false)
                {
                    selectIndex = i;
                    break;
                }
            }

            SelectMech(selectIndex);
        }
    }
}
