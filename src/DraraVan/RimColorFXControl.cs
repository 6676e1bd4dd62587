using UnityEngine;

namespace DraraVan
{
    /// <summary>The mech's hit flash on its root; CombatDamageHandler only caches it (its effect is issue 10's).</summary>
    public class RimColorFXControl : MonoBehaviour
    {
    }
}
