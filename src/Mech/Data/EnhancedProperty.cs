namespace Mech.Data
{
    /// <summary>The final stats of a part or vehicle, reset from its own stats before the bonuses are added.</summary>
    public class EnhancedProperty
    {
        public PropertyValue MaxArmor = new PropertyValue(0);
        public PropertyValue Damage = new PropertyValue(0);
        public PropertyValue MaxAmmo = new PropertyValue(0);
        public PropertyValue ReloadTime = new PropertyValue(0);
        public PropertyValue Speed = new PropertyValue(0);
    }
}
