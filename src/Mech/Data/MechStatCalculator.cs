using System.Collections.Generic;

namespace Mech.Data
{
    public class MechStatCalculator
    {
        public static MechStatCalculator Instance { get; set; }

        /// <summary>The armour of the plain armour parts (guns and mods add theirs to the vehicle instead).</summary>
        public float GetMechAttachmentArmor(PlayerMech mech)
        {
            float armor = 0;
            foreach (List<EquippableAttachment> parts in mech.EquippedAttachments.Values)
                foreach (EquippableAttachment part in parts)
                    if (!(part is WeaponAttachment) && !(part is AttachmentEnhancer)) armor += part.EnhancedProperty.MaxArmor.FinalValue;
            return armor;
        }

        /// <summary>The vehicle's speed with its parts' bonuses (after PlayerMech.CalculateVehicleEnhancements).</summary>
        public float GetVehicleSpeed(PlayerMech mech) => mech.Vehicle.EnhancedProperty.Speed.FinalValue;
    }
}
