/*
 * Changes the rifle spread for NPC-controlled mechs and keeps the spec's dispersion for player
 * mechs.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace DraraVan
{
    public class Sniper : Rifle
    {
        protected override Quaternion GetDispersion()
        {
            var dispersion = attachment.Spec.Dispersion;
            // Integer Random.Range gives 0 to 29, so NPC spread is 0 to 2.9 in steps of 0.1.
            if (mechInfo.IsNPC) dispersion =  Random.Range(0, 30) * 0.1f;
            
            return Quaternion.Euler(Random.onUnitSphere * dispersion) * muzzle.rotation;
        }
    }
}
