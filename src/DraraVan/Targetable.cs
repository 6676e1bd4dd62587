using UnityEngine;

namespace DraraVan
{
    /// <summary>A mech root or part of a team that can be targeted while IsActive.</summary>
    public class Targetable : MonoBehaviour
    {
        public int Team { get; set; }
        public bool IsActive { get; set; } = true;
    }
}
