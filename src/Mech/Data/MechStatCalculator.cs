using System.Collections.Generic;

namespace Mech.Data
{
    public class MechStatCalculator
    {
        public static MechStatCalculator Instance { get; set; }

        /// <summary>
        /// The armour of all the fitted parts with their neighbours' bonuses: in battle the guns' and mods' armour
        /// adds to the vehicle and the plain armour parts' makes its shield.
        /// </summary>
        public float GetMechAttachmentArmor(PlayerMech mech)
        {
            mech.CalculateFullMapGrids();
            float armor = 0;
            foreach (KeyValuePair<EquipSide, List<EquippableAttachment>> side in mech.EquippedAttachments)
            {
                mech.CalculateEnhancements(side.Key);
                foreach (EquippableAttachment part in side.Value)
                    armor += part.EnhancedProperty.MaxArmor.FinalValue;
            }
            return armor;
        }

        /// <summary>The vehicle's speed with its parts' bonuses (after PlayerMech.CalculateVehicleEnhancements).</summary>
        public float GetVehicleSpeed(PlayerMech mech) => mech.Vehicle.EnhancedProperty.Speed.FinalValue;
    }
}
