/*
 * Picks targets and exo parts relative to a view direction, taken from the main camera or from the
 * mech root. GetTargetsInAngle filters objects by angle from that forward direction and by an
 * optional distance, and can reduce the result to the single smallest-angle object.
 * GetNearestTargetableByAngle passes its result to GetNearestTargetableTarget, which ranks by a
 * truncated dot product and breaks ties by distance. The exo-part helpers first drop dead parts,
 * then pick by angle or at random. The camera transform is looked up lazily and cached for later
 * calls.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DraraVan
{
    public class MechSearchTarget : MonoBehaviour
    {
        [SerializeField]
        private Transform mechRoot;
        private Transform lastNearestTarget;
        private Transform cameraTransform;
        /// <summary>
        /// Multiplying by this vector zeroes the y component, so directions are compared on the
        /// horizontal plane.
        /// </summary>
        private Vector3 noUpVector = new Vector3(1, 0, 1);
        public Targetable[] Targets { get; private set; }
        /// <summary>
        /// Scratch buffer reused by GetExoPartRandomly; slots past the current count can still hold
        /// parts from earlier calls.
        /// </summary>
        private Status[] availableStatus = new Status[50];

        public void InitTargetableObjects(Targetable[] targets)
        {
            Targets = targets;
        }

        /// <summary>
        /// A distance of 0 means no distance limit, because GetTargetsInAngle checks the distance
        /// only when it is greater than 0.
        /// </summary>
        public Transform GetNearestTargetableByAngle(float angle, float distance = 0, bool baseOnCamera = true, bool ignoreDot = false)
        {
            return GetNearestTargetableTarget(GetTargetsInAngle(Targets, angle, distance, baseOnCamera), baseOnCamera, ignoreDot);
        }

        public Status GetNearestExoPartByAngle(Status[] status, float angle, bool baseOnCamera = true)
        {
            Status result = null;

            // A fresh buffer of 50 slots; unfilled slots stay null and GetTargetsInAngle skips
            // them.
            Status[] availableExoParts = new Status[50];
            int exoPartCount = 0;

            for (int i = 0; i < status.Length; i++)
            {
                if (status[i].IsDead == true) continue;
                availableExoParts[exoPartCount] = status[i];
                exoPartCount++;
            }

            // Uses full 3D angles (is2D false) and no distance limit, and asks for only the
            // smallest-angle part.
            Status[] results = GetTargetsInAngle(availableExoParts, angle, 0, baseOnCamera, true, false);
            
            // The single-element result holds null when no live part lies within the angle, so
            // null is returned.
            if (results[0] != null) result = results[0];

            return result;
        }

        public Status GetExoPartRandomly(Status[] status)
        {
            int exoPartCount = 0;

            for (int i = 0; i < status.Length; i++)
            {
                if (status[i].IsDead == true) continue;

                availableStatus[exoPartCount] = status[i];
                exoPartCount++;
            }

            // The integer Range excludes exoPartCount, so only slots filled during this call are
            // chosen; with no live part there is none.
            return exoPartCount == 0 ? null : availableStatus[Random.Range(0, exoPartCount)];
        }

        private Transform GetNearestTargetableTarget(Targetable[] targets, bool baseOnCamera, bool ignoreDot)
        {
            Transform result = null;

            if (cameraTransform == null)
            {
                cameraTransform = Camera.main.transform;
            }

            // Sets which transform gives the forward direction; distances are still measured from
            // mechRoot.
            Transform standard = baseOnCamera == true ? cameraTransform : mechRoot;

            int targetsCount = targets.Length;
            Vector3 forward = Vector3.Scale(standard.forward, noUpVector);
            Vector3 currentPos = mechRoot.position;

            float nearestDistance = float.MaxValue;
            // Starts below -100, the smallest possible dot product scaled to percent below, so the
            // first valid target always wins.
            float maxDot = -101f;
            for (int i = 0; i < targetsCount; i++)
            {
                // Skips targets that are flagged inactive, have a disabled component, or belong to
                // a hidden GameObject.
                if (targets[i].IsActive == false || targets[i].enabled == false || targets[i].gameObject.activeSelf == false) continue;

                var antiTargetedSkill = targets[i].GetComponent<AntiTargetedSkill>();
                // A target whose AntiTargetedSkill is running cannot be picked.
                if (antiTargetedSkill != null && antiTargetedSkill.IsUsing) continue;

                Vector3 targetPos = targets[i].transform.position;
                // Moving the target to the mech's height makes the comparison horizontal only.
                targetPos.y = currentPos.y;

                // The dot is truncated to whole percent, so 0.987 and 0.983 both give 98 and tie;
                // the tie is then decided by distance.
                int dot = (int)((Vector3.Dot(forward,(targetPos - currentPos).normalized)) * 100f);

                // With ignoreDot, maxDot equals this target's dot, so the first branch can't fire
                // and the choice goes purely to the nearest target.
                if (ignoreDot) maxDot = dot;

                float sqrDistance = (targetPos - currentPos).sqrMagnitude;

                //Same dot value with smaller distance.
                if (dot > maxDot)
                {
                    result = targets[i].transform;
                    maxDot = dot;
                    nearestDistance = sqrDistance;
                }
                else if (dot == maxDot && sqrDistance < nearestDistance)
                {
                    result = targets[i].transform;
                    maxDot = dot;
                    nearestDistance = sqrDistance;
                }
            }

            return result;
        }

        private T[] GetTargetsInAngle<T>(T[] targets, float checkAngle, float distance, bool baseOnCamera, bool returnSmallestOnly = false, bool is2D = true) where T : MonoBehaviour
        {   
            T[] results = new T[targets.Length];

            if (cameraTransform == null)
            {
                cameraTransform = Camera.main.transform;
            }

            // Squared so the range test can use sqrMagnitude with no square root.
            float sqrDistance = distance * distance;

            Transform standard = baseOnCamera == true ? cameraTransform : mechRoot;
            Vector3 forward = standard.forward;

            if (is2D == true) forward = Vector3.Scale(standard.forward, noUpVector);

            T smallestAngleTarget = default(T);
            // 181 is above the largest angle Vector3.Angle returns, so the first target that
            // passes the filter becomes the smallest.
            float smallestAngle = 181f;
            int arrayIndex = 0;
            for (int i = 0; i < targets.Length; i++)
            {
                if (targets[i] == null) continue;

                Vector3 dirToTarget = targets[i].transform.position - standard.position;

                if (is2D == true)
                {
                    dirToTarget = Vector3.Scale(dirToTarget, noUpVector);
                }

                // Vector3.Angle gives 0 to 180 degrees, so checkAngle is measured from forward to
                // either side; with 30, a target at 20 degrees passes and one at 40 does not.
                float angle = Vector3.Angle(forward, dirToTarget);

                bool isOutOfRange = false;

                if (distance > 0)
                {
                    isOutOfRange = dirToTarget.sqrMagnitude > sqrDistance;
                }
                

                if (angle <= checkAngle && isOutOfRange == false)
                {
                    results[arrayIndex] = targets[i];
                    arrayIndex++;

                    if (angle < smallestAngle)
                    {
                        smallestAngle = angle;
                        smallestAngleTarget = targets[i];
                    } 
                }
            }

            T[] nearOnly = null;

            if (returnSmallestOnly)
            {
                // If nothing passed the filter, this one-element array holds the default, which is
                // null.
                nearOnly = new T[] { smallestAngleTarget };
            }
            else
            {
                // Copies only the filled prefix so callers get no trailing null slots.
                nearOnly = new T[arrayIndex];

                for (int i = 0; i < arrayIndex; i++)
                {
                    nearOnly[i] = results[i];
                }
            }

            return nearOnly;
        }
    }
}
