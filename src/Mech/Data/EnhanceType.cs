namespace Mech.Data
{
    /// <summary>The stat a bonus raises; the order is the order of the crafting list's groups.</summary>
    public enum EnhanceType
    {
        None,
        Power,
        MaxArmor,
        Ammo,
        ReloadTime,
        Explosion,
        WalkSpeed,
        Shield
    }
}
