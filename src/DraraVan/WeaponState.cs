namespace DraraVan
{
    /// <summary>A gun's state; Idle is the default a new gun starts in.</summary>
    public enum WeaponState
    {
        Idle,
        Firing,
        Reloading,
        Destroyed
    }
}
