/*
 * Records the target's position with the Photon network time every 0.1 seconds into fixed-size
 * ring buffers. Recording starts with StartRecord and stops when the object is destroyed.
 */
using UnityEngine;

namespace DraraVan
{
    public class MovePositionHistory : MonoBehaviour
    {
        public Transform RecordTarget;

        private double[] recordedTimes;
        private Vector3[] recordedPositions;

        private const float interval = 0.1f;
        private bool isRecord;
        private int recordIndex;

        private float timePassThrough;

        private void Start()
        {
            int maxRecord = Application.targetFrameRate;
            // The buffer length equals the target frame rate, so 60 gives 60 slots, about six
            // seconds of samples at the 0.1-second interval.
            recordedTimes = new double[maxRecord];
            recordedPositions = new Vector3[maxRecord];
        }

        private void Update()
        {
            if (!isRecord)
                return;

            if (timePassThrough >= interval)
            {
                timePassThrough = 0f;
                recordedTimes[recordIndex] = PhotonNetwork.time;
                recordedPositions[recordIndex] = RecordTarget.position;

                recordIndex++;

                // When the index reaches the end it wraps to 0, and the oldest sample is
                // overwritten.
                if (recordIndex >= recordedTimes.Length)
                {
                    recordIndex = 0;
                }
            }

            timePassThrough += Time.deltaTime;
        }

        public void StartRecord()
        {
            // With no target set, the component records its own transform.
            if(RecordTarget == null)
            {
                RecordTarget = transform;
            }

            isRecord = true;

            timePassThrough = Time.time;
        }

        private void OnDestroy()
        {
            StopRecord();
        }

        public bool PositionCheck(double time, Vector3 position)
        {
            return false;
        }

        private void StopRecord()
        {
            isRecord = false;
        }
    }
}
