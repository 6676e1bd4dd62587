/*
 * Launches the mech with a single physics impulse when cast and keeps IsUsing set until the charge
 * time runs out. Setup reads force, time and force mode from ChargeSkillData and caches the
 * rigidbody and agent. Cast runs only on the owning client and starts the ChargeMove coroutine.
 * For mechs that have a NavMeshAgent (treated as AI), Cast switches the agent off so the force can
 * move the body, and Update switches it back on after landing or a timeout.
 */
using System.Collections;
using Mech.Data;
using UnityEngine;
using UnityEngine.AI;

namespace DraraVan
{
    public class ChargeSkill : MechSkill
    {
        private PhotonView photonView;
        private float chargeForce = 60f;
        private float chargeTime = 0.3f;

        /// <summary>
        /// Force mode passed to AddForce, taken from the skill data in Setup.
        /// </summary>
        private ForceMode forceMode;
        private Transform mechTransform;
        private Rigidbody mechRigidbody;
        
        private Vector3 chargeVector;
        private float timer;

        NavMeshAgent navAgent;
        bool isTriggeredSkill;
        /// <summary>
        /// Seconds since the last cast for an AI mech; Update grows it every frame and Cast resets
        /// it.
        /// </summary>
        float timePassthrough;
        bool isAI;

        public override void Setup(PlayerMech playerMech, SkillDataSettings settings, bool isMainPlayer)
        {
            ChargeSkillData data = (ChargeSkillData)settings;

            photonView = GetComponent<PhotonView>();

            chargeForce = data.ChargeForce;
            chargeTime = data.ChargeTime;
            forceMode = data.ForceMode;

            mechRigidbody = GetComponent<Rigidbody>();
            mechTransform = transform;
            navAgent = GetComponent<NavMeshAgent>();
            // A mech with a NavMeshAgent counts as AI; the agent-toggling paths in Cast and Update
            // run only for these.
            isAI = navAgent != null;
            // Bitmask with the Ground and Environment layer bits set, used by the landing raycast
            // in Update.
            groundLayer = (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Environment"));
            mTransform = transform;
        }

        public override void Cast(float reduceTime)
        {
            // Only the owner applies the force; the networked transform carries the motion to
            // other clients.
            if (photonView.isMine)
            {
                IsUsing = true;
                timer = 0;

                if (isAI)
                {
                    timePassthrough = 0;
                    isTriggeredSkill = true;
                    // The agent would otherwise pin the mech to the navmesh and cancel the upward
                    // push.
                    navAgent.enabled = false;
                }

                // Half a unit of up is added to forward before scaling, so with a force of 60 the
                // vector is 60 forward and 30 up in mech space.
                chargeVector = (mechTransform.forward + (mechTransform.up * 0.5f)) * chargeForce;
                StartCoroutine(ChargeMove());
            }
        }

        /// <summary>
        /// Empty: once cast, a charge runs until its timer expires.
        /// </summary>
        public override void TryStopSkill()
        {
        }

        private IEnumerator ChargeMove()
        {
            // The force is applied at the end of the frame the cast happened in, not during Cast
            // itself.
            yield return new WaitForEndOfFrame();

            mechRigidbody.AddForce(chargeVector, forceMode);
            // IsUsing stays true until the accumulated frame time passes chargeTime; for 0.3 at 60
            // fps that is about 19 frames.
            while (timer <= chargeTime)
            {
                timer += Time.deltaTime;
                yield return null;
            }

            IsUsing = false;
        }

        public int groundLayer;
        public Transform mTransform;
        private void Update()
        {
            if (!isAI) return;

            // The first 1.5 seconds are skipped so the mech can leave the ground before the
            // landing check runs.
            if (isTriggeredSkill && timePassthrough > 1.5f)
            {
                // The agent comes back when a 2-unit ray straight down hits ground or environment,
                // or after 7 seconds whether it has landed or not.
                if (timePassthrough > 7f || Physics.Raycast(mTransform.position, -mTransform.up, 2, groundLayer))
                {
                    navAgent.enabled = true;
                    isTriggeredSkill = false;
                }
            }

            timePassthrough += Time.deltaTime;
        }
    }
}
