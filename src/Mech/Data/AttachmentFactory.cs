/*
 * Turns an enhancement type into its upper-case display label.
 */
namespace Mech.Data
{
    public static class AttachmentFactory
    {
        /// <summary>The name a bonus is shown under.</summary>
        public static string ConvertPropertyName(EnhanceType type)
        {
            switch (type)
            {
                case EnhanceType.Power: return "POWER";
                case EnhanceType.MaxArmor: return "ARMOR";
                case EnhanceType.Ammo: return "AMMO";
                case EnhanceType.ReloadTime: return "RELOAD";
                case EnhanceType.Explosion: return "EXPLOSION";
                case EnhanceType.WalkSpeed: return "SPEED";
                case EnhanceType.Shield: return "SHIELD";
                // Any other EnhanceType value gives an empty string rather than an exception.
                default: return string.Empty;
            }
        }
    }
}
