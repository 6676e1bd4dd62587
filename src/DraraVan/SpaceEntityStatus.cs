using Mech.Data;

namespace DraraVan
{
    /// <summary>The body's status on the mech root: the vehicle's armour, and the armour shield summed from the armour parts.</summary>
    public class SpaceEntityStatus : Status
    {
        public MechVehicle Vehicle { get; set; }
        public int ArmorShieldMaxHitPoints { get; set; }
        public ReactiveInt ArmorShieldHitPoint { get; } = new ReactiveInt();

        public override int MaxHitPoint => (int)Vehicle.MaxArmor.Value;

        public void InitialArmorShieldHitPoints()
        {
            ArmorShieldHitPoint.Value = ArmorShieldMaxHitPoints;
        }
    }
}
