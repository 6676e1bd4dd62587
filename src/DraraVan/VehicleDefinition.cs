using UnityEngine;

namespace DraraVan
{
    /// <summary>On a vehicle model: its size (y the height, z the depth), used to aim at a mech's middle.</summary>
    public class VehicleDefinition : MonoBehaviour
    {
        public Vector3 Size;
    }
}
