namespace Mech.Data
{
    /// <summary>One bonus: the stat, the amount, flat or percent, and the kind of weapon it is for (None: any).</summary>
    public class EnhanceAttribute
    {
        public EnhanceType Enhance;
        public float Value;
        public ValueType Type;
        public MechWeaponType TargetType;
    }
}
