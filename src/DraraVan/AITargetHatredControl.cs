using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace DraraVan
{
    /// <summary>The AI's grudge list: the damage each attacker dealt. The AI attacks the most hated mech still standing.</summary>
    public class AITargetHatredControl : MonoBehaviour
    {
        private readonly Dictionary<GameObject, int> hatred = new Dictionary<GameObject, int>();

        public void AddHatred(GameObject attacker, int damage)
        {
            hatred.TryGetValue(attacker, out int value);
            hatred[attacker] = value + damage;

            // A player's mech has no behaviour tree (the initialiser removes it).
            BehaviorTree tree = GetComponent<BehaviorTree>();
            if (tree == null)
                return;

            GameObject target = null;
            foreach (KeyValuePair<GameObject, int> grudge in hatred)
            {
                if (grudge.Key != null && !grudge.Key.GetComponent<SpaceEntityStatus>().IsDead && (target == null || grudge.Value > hatred[target]))
                    target = grudge.Key;
            }
            tree.SetVariable("AttackTarget", target);
        }
    }
}
