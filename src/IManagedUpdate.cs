/// <summary>A projectile that ProjectileUpdateManager updates instead of its own Update.</summary>
public interface IManagedUpdate
{
    /// <summary>Unique among the scheduled ones; the manager finds the slot by it.</summary>
    int UpdateEntityID { get; }

    void ManagedUpdate(float deltaTime);
}
