namespace Mech.Data
{
    /// <summary>What a neighbouring enhancer adds to a part; a reload bonus is negative.</summary>
    public struct EnhancedValue
    {
        public float Armor;
        public float Power;
        public float ReloadTime;
        public float Ammo;
    }
}
