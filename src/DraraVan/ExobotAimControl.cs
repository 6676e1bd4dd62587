/*
 * Picks an enemy mech near the camera's line of sight and tilts the camera to keep that mech in
 * view. A Start coroutine waits for the tagged main UI and the main camera before Update does any
 * work. Update then refreshes Target every targetSearchInterval, reports it to the HUD navigation
 * system and eases the camera's RotationTilt toward the target's height. The weapons read
 * TargetDistance, computed here, for their range checks.
 */
using UnityEngine;
using System.Collections;
using SickscoreGames.HUDNavigationSystem;
using Mech.Utils;

namespace DraraVan
{
	public class ExobotAimControl : MonoBehaviour 
	{
		public Transform Target;
	    [SerializeField]
	    private Transform mechRoot;

		public float TargetDistance { get; private set; }

		private MechSearchTarget searchTargetControl;
		private float targetSearchInterval = 0.3f;
		private float aimIconDeactiveDelay = 0.5f;

		private CameraController cameraCtrl;
		private Transform previousTarget;
		private Transform cameraTransform;
		private Vector3 targetSize;
		private float centerOfTarget;
		private bool isUIReady = false;
		private float timePassthrough = 0;
		private float timePassthroughForNoTarget = 0;
		private int opponentTeam;
		private Targetable targetable;
		private Vector3 noUpVector = new Vector3(1, 0, 1);
		private MechInfo targetMechInfo;

		private IEnumerator Start()
		{
		    searchTargetControl = mechRoot.Find("Mech Control/Search Target").GetComponent<MechSearchTarget>();

			while (GameObject.FindWithTag("Main UI") == null || Camera.main == null)
			{
				yield return null;
			}

			cameraTransform = Camera.main.transform;
			cameraCtrl = cameraTransform.GetComponent<CameraController>();
            // Starting the timer at the interval makes the first Update run a search at once.
            timePassthrough = targetSearchInterval;
			isUIReady = true;
		    targetable = mechRoot.GetComponent<Targetable>();
		}

		private void Update() 
		{
			if (!isUIReady)
			{
				return;
			}

			timePassthrough += Time.deltaTime;
			if (timePassthrough >= targetSearchInterval)
			{
				timePassthrough = 0;

                // Any team other than RED searches the RED mechs; RED searches BLUE.
                opponentTeam = targetable.Team == (int)Team.RED ? (int)Team.BLUE : (int)Team.RED;
				searchTargetControl.InitTargetableObjects(ExobotBattleControl.Instance.TeamCtrl.TeamMechs[opponentTeam]);
				Target = searchTargetControl.GetNearestTargetableByAngle(35f, 1000f, true, false);
			}	

			if (Target == null)
			{
				timePassthroughForNoTarget += Time.deltaTime;
				// The HUD marker and the tilt reset only after aimIconDeactiveDelay seconds
				// without a target, so brief misses between searches don't clear them.
				if (timePassthroughForNoTarget >= aimIconDeactiveDelay)
				{
					previousTarget = null;
					if (HUDNavigationSystem.Instance != null)
					{
						HUDNavigationSystem.Instance.CurrentTarget = null;
					}

					cameraCtrl.RotationTilt = Quaternion.Slerp(cameraCtrl.RotationTilt, Quaternion.identity, 1.5f * Time.deltaTime);
				}

				return;
			}

			// A target found restarts the count of time without one.
			timePassthroughForNoTarget = 0;

			if (previousTarget != Target)
		    {
		        if (HUDNavigationSystem.Instance != null)
		        {
		            HUDNavigationSystem.Instance.CurrentTarget = Target.gameObject;
		        }

			    targetMechInfo = Target.GetComponent<MechInfo>();
                if (targetMechInfo.Definition == null)
                {
                    // previousTarget is left unchanged here, so a target without a Definition is
                    // retried on every frame.
                    return;
                }
				previousTarget = Target;
                targetSize = targetMechInfo.Definition.Size;
				centerOfTarget = targetSize.y * 0.5f;
		    }

			if (Target == null)
			{
				return;
			}

			Vector3 targetPos = Target.position;
			Vector3 mechPos = mechRoot.position;

			// Height of the target's middle relative to this mech's root.
			float yPos = targetPos.y + centerOfTarget - mechPos.y;
			Vector3 cameraForwardNoUp = Vector3.Scale(cameraTransform.forward, noUpVector);
			Vector3 targetPosNoUp = targetPos - mechPos;
			TargetDistance = Vector3.Magnitude(targetPosNoUp);
			float angle = Vector3.Angle(cameraForwardNoUp, targetPosNoUp);
			// distanceNoUp is the offset's projection onto the flattened camera forward, so tilt
			// is the elevation angle of the target seen along that direction.
			float distanceNoUp = TargetDistance * Mathf.Cos(angle * Mathf.Deg2Rad);
			float tilt = Mathf.Atan(yPos / distanceNoUp) * Mathf.Rad2Deg;

			// Within ±20 degrees the camera eases back to level. Beyond that it tilts only by the
			// excess, so a tilt of 30 aims for Euler -10 and a tilt of -25 aims for 5.
			if (Mathf.Abs(tilt) >= 20)
			{
				cameraCtrl.RotationTilt = Quaternion.Slerp(cameraCtrl.RotationTilt, Quaternion.Euler(-(tilt + (tilt < 0 ? 20 : -20)), 0, 0), 3.33f * Time.deltaTime);
			}
			else
			{
				cameraCtrl.RotationTilt = Quaternion.Slerp(cameraCtrl.RotationTilt, Quaternion.identity, 1.5f * Time.deltaTime);
			}
		}
		
		public void ForceSetTarget(Transform target)
		{
			// The next periodic search replaces this target.
			Target = target;
		}

		public void SetTargetDistance(float distance)
		{
			// Overwritten by the next Update that has a target.
			TargetDistance = distance;
		}
	}
}
