using DraraVan;
using UnityEngine;

/// <summary>
/// A straight pooled bullet; the gun sets the fields and calls OnSpawned. Its flight and hit are issue 9's
/// (FastBulletProjectile derives from it).
/// </summary>
public abstract class BulletProjectile : MonoBehaviour
{
    public float Velocity;
    public float LifeTime;
    public IWeaponReaction Weapon;
    public Transform ImpactFX;
    public Transform ImpactWhiffFX;
    public float DelayBulletDespawnTime;
    public float Range;
    public int layerMask;

    public abstract void OnSpawned(bool isHitDetected = false, bool _isHit = false, RaycastHit hitResult = new RaycastHit());
}
