using DraraVan;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// A straight pooled bullet: the gun sets the fields and calls OnSpawned; it flies for LifeTime, then goes back to
/// pool "FX". FastBulletProjectile derives from it.
/// </summary>
public class BulletProjectile : MonoBehaviour
{
    public float Velocity;
    public float LifeTime;
    public IWeaponReaction Weapon;
    public Transform ImpactFX;
    public Transform ImpactWhiffFX;
    public float DelayBulletDespawnTime;
    public float Range;
    public int layerMask;

    [SerializeField]
    protected TrailFader trailFadeout;
    /// <summary>The bullet's visible body, hidden when it lands while the trail fades.</summary>
    [SerializeField]
    protected GameObject bullet;

    protected Transform mTransform;
    protected bool isHit;
    protected RaycastHit hit;
    protected int playerDefaultLayer;
    protected int shieldLayer;
    protected float timer;
    protected bool isImpactFXSpawned;
    protected bool hasImpactWhiffFX;
    protected bool hasTrail;
    protected bool hasBulletInstance;

    protected virtual void Awake()
    {
        playerDefaultLayer = LayerMask.NameToLayer("Default");
        shieldLayer = LayerMask.NameToLayer("Shield");
    }

    /// <summary>Starts a new flight; a hit already detected by the caller is taken as given.</summary>
    public virtual void OnSpawned(bool isHitDetected = false, bool _isHit = false, RaycastHit hitResult = new RaycastHit())
    {
        mTransform = transform;
        timer = 0;
        isImpactFXSpawned = false;
        isHit = isHitDetected && _isHit;
        hit = hitResult;
        hasImpactWhiffFX = ImpactWhiffFX != null;
        hasTrail = trailFadeout != null;
        hasBulletInstance = bullet != null;
        if (hasBulletInstance)
            bullet.SetActive(true);
    }

    protected virtual void Update()
    {
        if (timer >= LifeTime)
        {
            PoolManager.Pools["FX"].Despawn(mTransform);
            return;
        }
        mTransform.localPosition += mTransform.forward * Time.deltaTime * Velocity;
        timer += Time.deltaTime;
    }
}
