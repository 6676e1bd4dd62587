/*
 * A fitted weapon whose damage formula is worked out for its level before the base stats; its
 * enhanced damage, ammo and reload time start from its spec, set after the base reset.
 */
namespace Mech.Data
{
    public class WeaponAttachment : EquippableAttachment
    {
        public MechWeaponType WeaponType;
        public WeaponSpec Spec = new WeaponSpec();

        public override void CalculateStats()
        {
            Spec.Damage.Calculate(Level);
            base.CalculateStats();
        }

        public override void ResetEnhancedProperty()
        {
            base.ResetEnhancedProperty();
            EnhancedProperty.Damage = new PropertyValue(Spec.Damage.Value);
            EnhancedProperty.MaxAmmo = new PropertyValue(Spec.MaxAmmo);
            EnhancedProperty.ReloadTime = new PropertyValue(Spec.ReloadTime);
        }
    }
}
