using UnityEngine;

namespace DraraVan
{
    /// <summary>
    /// The main camera: free until it has the player's mech, then locked on it, following Distance behind and
    /// height above it, looking along the mech's facing tilted by RotationTilt.
    /// </summary>
    public class CameraController : MonoBehaviour
    {
        public enum Mode
        {
            FREE,
            LOCK_ON
        }

        [SerializeField]
        private float distance = 30f;
        [SerializeField]
        private float height = 12f;
        private Transform target;

        public Quaternion RotationTilt { get; set; } = Quaternion.identity;
        public float Distance => distance;
        public Mode CameraMode { get; private set; } = Mode.FREE;

        public void SetupTarget(Transform mech)
        {
            target = mech;
            CameraMode = Mode.LOCK_ON;
        }

        private void LateUpdate()
        {
            if (target == null)
                return;
            transform.rotation = target.rotation * RotationTilt;
            transform.position = target.position + Vector3.up * height - transform.forward * distance;
        }
    }
}
