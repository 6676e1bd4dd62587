using UnityEngine;

namespace DraraVan
{
    /// <summary>The AI's grudge list, from which it picks whom to attack (issue 10's).</summary>
    public abstract class AITargetHatredControl : MonoBehaviour
    {
        public abstract void AddHatred(GameObject attacker, int damage);
    }
}
