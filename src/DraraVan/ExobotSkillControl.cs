/*
 * Sets up a mech's skills and runs the cast-and-cooldown cycle, plus the HUD skill button for the
 * local player. SetupSkill adds one MechSkill component per skill entry. For the main player, it
 * also binds the shared button and resets the cooldown display. CastSkill sends a buffered RPC
 * carrying the network time. RemoteCastSkill delays execution toward a common start, and
 * DelayCastSkill casts the idle skills. Then CooldownSkill counts up to CooldownTime before
 * casting is allowed again.
 */
using System.Collections;
using System.Collections.Generic;
using Mech.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DraraVan
{
    public class ExobotSkillControl : MonoBehaviour
    {
        /// <summary>
        /// Seconds between casts, taken from the vehicle's skill data.
        /// </summary>
        public float CooldownTime { get; private set; }

        [SerializeField]
        private Transform mechRoot;

        private MechSkill[] skills;
        private PhotonView photonView;

        /// <summary>
        /// Skill button
        /// </summary>
        private GameObject UICastButton;

        private Button castButton;
        private Image icon;
        private Image cooldownIcon;
        private float timer;
        private bool isCoolDown;
        private bool isMainPlayer;
        private string strScriptNameFormat = "DraraVan.{0}";

        /// <summary>
        /// Preformatted labels for 0.0 to 59.9 seconds in tenths, keyed by float value, which
        /// CooldownSkill looks up instead of formatting each frame.
        /// </summary>
        private Dictionary<float, string> timerString = new Dictionary<float, string>();
        private Coroutine cooldownCoroutine;
        private WaitForSeconds waitForSeconds;
        private Text cooldownTimerLabel;
        private Animator buttonAnimator;

        public void SetupSkill(Mech.Data.PlayerMech mech, bool isMainPlayer)
        {
            // With no skill data the method stops here: skills stays null, and neither the skills
            // nor the HUD are set up.
            if (mech.Vehicle.VehicleSkill == null
                || mech.Vehicle.VehicleSkill.SkillDatas == null
                || mech.Vehicle.VehicleSkill.SkillDatas.Length == 0)
                return;

            skills = new MechSkill[mech.Vehicle.VehicleSkill.SkillDatas.Length];
            for (int i = 0; i < skills.Length; i++)
            {
                // The skill script name must name a MechSkill type in the DraraVan
                // namespace, or GetType returns null.
                skills[i] = (MechSkill)mechRoot.gameObject.AddComponent(System.Type.GetType(string.Format(strScriptNameFormat, mech.Vehicle.VehicleSkill.SkillDatas[i].SkillScriptName)));
                skills[i].Setup(mech, mech.Vehicle.VehicleSkill.SkillDatas[i], isMainPlayer);
            }

            this.isMainPlayer = isMainPlayer;
            photonView = mechRoot.GetComponent<PhotonView>();
            CooldownTime = mech.Vehicle.VehicleSkill.Cooldown;

            if (!isMainPlayer)
                return;

            // 600 steps of 0.1 give keys 0.0 through 59.9; for example, i = 30 stores key 3 with
            // the text "03.0".
            for (float i = 0; i < 600; i++)
            {
                float index = i / 10f;
                timerString[index] = index.ToString("00.0");
            }

            if (UICastButton == null)
            {
                UICastButton = GameObject.FindWithTag("Main UI").transform.Find("Canvas/LowerRightButtons/SkillButton").gameObject;
                castButton = UICastButton.GetComponent<Button>();
                buttonAnimator = UICastButton.GetComponent<Animator>();
                // The button is the HUD's: it casts for the player's current mech only.
                castButton.onClick.RemoveAllListeners();
                castButton.onClick.AddListener(CastSkill);
            }
            castButton.interactable = true;

            if (cooldownIcon == null)
            {
                cooldownIcon = GameObject.FindWithTag("Main UI").transform.Find("Canvas/LowerRightButtons/SkillButton/CooldownIcon").GetComponent<Image>();
            }

            if (cooldownTimerLabel == null)
            {
                cooldownTimerLabel = cooldownIcon.transform.Find("TimerLabel").GetComponent<Text>();
            }

            SetupSkillIcon(mech.Vehicle.VehicleSkill.Icon);

            isCoolDown = false;
            cooldownIcon.fillAmount = 0;
            timer = 0;

            // Shows the button once the match has started. Any earlier cooldown coroutine is
            // stopped, so a repeat setup starts from a cleared state.
            StartCoroutine(ActivateSkillButton());
            if (cooldownCoroutine != null)
            {
                StopCoroutine(cooldownCoroutine);
            }

            cooldownTimerLabel.text = string.Empty;
        }

        public void SetupSkillIcon(Sprite skillIcon)
        {
            if (icon == null)
            {
                icon = GameObject.FindWithTag("Main UI").transform.Find("Canvas/LowerRightButtons/SkillButton/SkillIcon").GetComponent<Image>();
            }
            icon.sprite = skillIcon;
        }

        public void DisableSkillButton()
        {
            castButton.interactable = false;
        }

        /// <summary>
        /// isCoolDown is set as soon as the request is sent, so further clicks are ignored until
        /// CooldownSkill finishes.
        /// </summary>
        public void CastSkill()
        {
            if (isCoolDown || !enabled)
                return;

            photonView.RPC("CastSkill", PhotonTargets.AllBufferedViaServer, PhotonNetwork.time);
            isCoolDown = true;
        }

        public void RemoteCastSkill(double castTime)
        {
            // Once DisableSkillButton has run on this client, incoming casts are dropped.
            if (castButton != null && !castButton.interactable)
                return;

            // Targets execution 0.3 seconds after the cast time. A cast sent at 100.0 and received
            // at 100.1 gives a 0.2-second wait. Received at 100.5, reduceTime is -0.2 and the wait
            // is zero; the unclamped -0.2 is still passed to each skill's Cast.
            const float maxTime = 0.3f;
            float reduceTime = maxTime - (float)(PhotonNetwork.time - castTime);
            float clampReduceTime = Mathf.Clamp(reduceTime, 0, maxTime);
            waitForSeconds = new WaitForSeconds(clampReduceTime);
            StartCoroutine(DelayCastSkill(reduceTime));
        }

        public void TryStopRunningSkill()
        {
            if (skills == null)
                return;
            if (!IsUsingSkill())
            {
                return;
            }

            for (int i = 0; i < skills.Length; i++)
            {
                skills[i].TryStopSkill();
            }
        }

        private bool IsUsingSkill()
        {
            for (int i = 0; i < skills.Length; i++)
            {
                if (skills[i].IsUsing)
                    return true;
            }
            return false;
        }

        private IEnumerator DelayCastSkill(float reduceTime)
        {
            yield return waitForSeconds;

            while (skills == null)
            {
                // ExobotCustomizationControl.GenerateMech may take a few frame
                // So wait for a while
                yield return null;
            }

            // Skills already running are skipped rather than restarted.
            for (int i = 0; i < skills.Length; i++)
            {
                if (skills[i].IsUsing)
                    continue;

                skills[i].Cast(reduceTime);
            }

            if (isMainPlayer)
            {
                buttonAnimator.Play("Reload");
            }

            // Cooldown runs on every client that executed the cast, but isCoolDown only gates
            // CastSkill on the client that sent it.
            Cooldown();
        }

        /// <summary>
        /// Resets the timer and keeps the coroutine handle so SetupSkill can stop it.
        /// </summary>
        private void Cooldown()
        {
            timer = 0f;
            cooldownCoroutine = StartCoroutine(CooldownSkill());
        }

        private IEnumerator ActivateSkillButton()
        {
            while (!MatchmakingControl.Instance.IsGameStarted)
            {
                yield return null;
            }

            if (skills != null)
            {
                UICastButton.SetActive(true);
            }
        }

        /// <summary>
        /// Counts up by frame time until CooldownTime; a zero cooldown ends at once. The label
        /// shows the remaining time to tenths: with CooldownTime 10 and timer 3.14, the rounding
        /// gives 3.1, so the entry for 6.9 is shown. Label and fill change only when that value is
        /// found as a key, which excludes remainders of 60 or more.
        /// </summary>
        private IEnumerator CooldownSkill()
        {
            while (timer < CooldownTime)
            {
                timer += Time.deltaTime;

                if (isMainPlayer)
                {
                    float showTime = CooldownTime - Mathf.Round(timer * 10) / 10f;
                    if (timerString.ContainsKey(showTime))
                    {
                        cooldownTimerLabel.text = timerString[showTime];
                        cooldownIcon.fillAmount = timer / CooldownTime;
                    }
                }

                yield return null;
            }

            if (isMainPlayer)
            {
                cooldownTimerLabel.text = string.Empty;
                cooldownIcon.fillAmount = 0;
                buttonAnimator.Play("SkillLoad");
            }

            // Only here is casting enabled again.
            isCoolDown = false;
            cooldownCoroutine = null;
        }
    }
}
