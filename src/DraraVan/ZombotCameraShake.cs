using UnityEngine;

namespace DraraVan
{
    /// <summary>Shakes the main camera when the player's gun fires (the shake itself is issue 9's).</summary>
    public abstract class ZombotCameraShake : MonoBehaviour
    {
        public abstract void Shake(float duration, float magnitude);
    }
}
