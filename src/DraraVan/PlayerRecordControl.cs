using System.Collections.Generic;
using UnityEngine;

namespace DraraVan
{
    /// <summary>The battle's record of each pilot (by pilot id): the damage dealt.</summary>
    public class PlayerRecordControl : MonoBehaviour
    {
        public static PlayerRecordControl Instance;

        public Dictionary<string, int> DamageDealt { get; } = new Dictionary<string, int>();

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>A pilot's record starts when its first mech is in the battle and goes on over respawns.</summary>
        public void AddPilotData(string pilotId)
        {
            if (!DamageDealt.ContainsKey(pilotId))
                DamageDealt.Add(pilotId, 0);
        }

        public void RemovePilotData(string pilotId)
        {
            DamageDealt.Remove(pilotId);
        }

        public void AddDamageDealt(string pilotId, int damage)
        {
            if (DamageDealt.ContainsKey(pilotId))
                DamageDealt[pilotId] += damage;
        }
    }
}
