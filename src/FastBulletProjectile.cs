/*
 * Moves a pooled bullet straight along its forward axis and works out its hit up front. On spawn
 * it raycasts, or takes a hit supplied by the caller, and sets LifeTime to the time the bullet
 * needs to travel the hit distance at Velocity. For a hit on the player layer it reads the
 * target's velocity and, if the target moves roughly the same way as the bullet, widens the
 * tolerance used at impact, or drops the hit if the target would end up beyond range. Update moves
 * the bullet until timer reaches LifeTime, spawns the impact or whiff FX once, reports the hit to
 * Weapon, and despawns the bullet on a later frame.
 */
using PathologicalGames;
using DraraVan;
using UnityEngine;
using UnityEngine.AI;

public class FastBulletProjectile : BulletProjectile {
    private float extendCheckDistanceSqr;

    public override void OnSpawned(bool isHitDetected = false, bool _isHit = false, RaycastHit hitResult = new RaycastHit()) {
        base.OnSpawned(isHitDetected, _isHit, hitResult);
        Vector3 bulletPos = mTransform.position;
        Vector3 bulletDir = mTransform.forward;

        if (isHitDetected == false) {
            // The raycast only runs when no hit was supplied; callers that have already tested for
            // a hit pass isHitDetected true along with its result.
            isHit = Physics.Raycast(bulletPos, bulletDir, out hit, Range, layerMask);
        }
        else {
            isHit = _isHit;
            hit = hitResult;
        }

        if (isHit) {
            //Calculate predict hit distance on target is moving
            float hitDis = hit.distance;

            // Example: a hit at distance 30 with Velocity 150 gives a LifeTime of 0.2 seconds, so
            // the impact is handled when the bullet reaches the hit distance.
            LifeTime = hitDis / Velocity;//修正bullet計時器以配合實際bullet飛行到hit point的時間(因為target有在移動)

            if (hit.transform.gameObject.layer == playerDefaultLayer) //hit 到的目標是玩家
            {
                MechInfo mechInfo = hit.transform.GetComponent<MechInfo>();
                Vector3 mechVelocity;
                // NPC mechs are moved by a NavMeshAgent and others by a Rigidbody, so the velocity
                // is read from whichever component drives the mech.
                if (mechInfo.IsNPC) {
                    mechVelocity = mechInfo.GetComponent<NavMeshAgent>().velocity;
                } else {
                    mechVelocity = mechInfo.GetComponent<Rigidbody>().velocity;
                }
                
                //如果玩家的moving dir 跟 bullet moving dir 同向(八字在20度內), 給予額外的判定距離
                Vector3 targetDir = bulletDir;
                Vector3 targetVel = mechVelocity;
                targetVel.y = 0;
                // Zeroing both y components means the 20 degree test compares only horizontal
                // directions.
                targetDir.y = 0;

                extendCheckDistanceSqr = 0;
                if (Vector3.Angle(targetVel, targetDir) <= 20f)
                {
                    Vector3 extendDis = mechVelocity * LifeTime; //target 前進的量
                    extendCheckDistanceSqr = extendDis.sqrMagnitude;
                    
                    // Example: with Range 50, hitDis 40, Velocity 100 (LifeTime 0.4) and a target
                    // moving at 25, the target travels 10, giving a squared extension of 100; 1600
                    // + 100 = 1700 is within 2500, so the hit is kept.
                    if (hitDis * hitDis + extendCheckDistanceSqr > Range * Range)//預測hit distance + target 前進的量 是否超過子彈射程
                    {
                        isHit = false;
                    }
                }
            }
        }
    }

    protected override void Update() {
        float elapseTime = Time.deltaTime;

        // Once LifeTime is reached, the first pass resolves the impact; a later pass, after the
        // optional delay, despawns the bullet.
        if (timer >= LifeTime) {
            if (isImpactFXSpawned == false) {
                if (isHit) {
                    if (hit.transform == null) {
                        // The target is gone: from the next frame the shot counts as a miss, so the
                        // bullet whiffs and goes back to the pool.
                        isHit = false;
                        return;
                    }

                    Vector3 hitPoint;//hit in player detected collider or pseudo collider, use real collider point
                    if (hit.transform.gameObject.layer == playerDefaultLayer) {
                        // The player may have moved since the raycast, so the impact point is
                        // snapped to the nearest point on the hit collider.
                        hitPoint = hit.collider.ClosestPoint(hit.point);
                    } else {
                        hitPoint = hit.point;
                    }
                    
                    float hitCheckSmooth = 3; //3*3
                    // Example: with extendCheckDistanceSqr 100, the snapped point may lie up to
                    // about 10.4 units (the square root of 9 + 100) from the raycast point; beyond
                    // that, neither FX nor damage is produced.
                    if ((hitPoint - hit.point).sqrMagnitude <= hitCheckSmooth * hitCheckSmooth + extendCheckDistanceSqr) //忽略小誤差的hit
                    {
                        mTransform.localPosition = hitPoint;

                        Quaternion normalHit = Quaternion.FromToRotation(Vector3.forward, hit.normal);
                        Vector3 bulletPosition = hitPoint;
                        PoolManager.Pools["FX"].Spawn(ImpactFX, bulletPosition,
                            normalHit); //Bullet life end, spawn a impact FX

                        // The shield is tested on the collider's own layer, while the player test
                        // uses hit.transform, which is the Rigidbody's transform when the collider
                        // has one.
                        if (hit.collider.transform.gameObject.layer == shieldLayer) {
                            hit.collider.transform.GetComponent<Forge3D.Forcefield_Mobile>().OnHit(bulletPosition, 1.0f);
                            Weapon.OnHitTarget(bulletPosition, hit.transform.gameObject);
                        } else if (hit.transform.gameObject.layer == playerDefaultLayer) //被打到的是沒有shield的玩家
                        {
                            Weapon.OnHitTarget(bulletPosition, hit.collider.transform.gameObject);
                        }
                    }
                } else if (hasImpactWhiffFX) //Spawn a whiffImpact FX
                {
                    Vector3 bulletPosition = mTransform.localPosition;
                    PoolManager.Pools["FX"].Spawn(ImpactWhiffFX, bulletPosition, Quaternion.identity);
                }

                // A positive delay restarts the timer, keeping the object alive for the trail
                // fade; otherwise timer already exceeds LifeTime, so the next frame despawns it.
                if (DelayBulletDespawnTime > 0)
                {
                    timer = 0;
                    LifeTime = DelayBulletDespawnTime;
                    if (hasTrail)
                        trailFadeout.AlphaFade();
                }
                    
                if (hasBulletInstance)
                    bullet.SetActive(false);
                this.isImpactFXSpawned = true;
            } else {
                PoolManager.Pools["FX"].Despawn(mTransform);
            }
        }
        if (isImpactFXSpawned == false) //bullet forward until bullet life end
        {
            Vector3 dis = mTransform.forward * elapseTime * Velocity;
            mTransform.localPosition += dis;
        }

        timer += Time.deltaTime;
    }
}
