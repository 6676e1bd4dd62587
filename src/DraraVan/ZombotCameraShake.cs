using UnityEngine;

namespace DraraVan
{
    /// <summary>On the main camera: Shake moves it about by up to magnitude, less and less over duration seconds.</summary>
    public class ZombotCameraShake : MonoBehaviour
    {
        private float duration;
        private float magnitude;
        private float timer;

        public void Shake(float duration, float magnitude)
        {
            this.duration = duration;
            this.magnitude = magnitude;
            timer = 0;
        }

        /// <summary>After the camera has been placed for the frame.</summary>
        private void LateUpdate()
        {
            if (timer >= duration)
                return;
            transform.position += Random.insideUnitSphere * magnitude * (1 - timer / duration);
            timer += Time.deltaTime;
        }
    }
}
