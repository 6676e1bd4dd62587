using System.Collections.Generic;
using DraraVan;
using Mech.Data;
using PathologicalGames;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The prefabs of the battle's FX pool by name: effects, bullets, missiles and the shell.</summary>
        static readonly Dictionary<string, Transform> Fx = new Dictionary<string, Transform>();

        /// <summary>An effect that returns to the pool after its time.</summary>
        static void RegisterEffect(string name, float despawnDelay, bool resetParent = false) => RegisterFx(name, root =>
        {
            root.AddComponent<ParticleSystem>();
            var despawner = root.AddComponent<Despawner>();
            despawner.DespawnDelay = despawnDelay;
            despawner.ResetParent = resetParent;
        });

        static void RegisterFx(string name, System.Action<GameObject> build) => Fx[name] = EngineHost.CreatePrefab(name, build).transform;

        /// <summary>
        /// The effects; the bullet (its body and trail hide and fade when it lands); the missile; the Jericho carrier with
        /// four sub-missiles fanned out; the shell at half the gravity.
        /// </summary>
        static void RegisterCombatPrefabs()
        {
            RegisterEffect("MuzzleFlash", 0.1f, true);
            RegisterEffect("BulletImpact", 0.5f);
            RegisterEffect("BulletWhiff", 0.5f);
            RegisterEffect("Explosion", 1.5f);
            RegisterFx("Bullet", root =>
            {
                var bullet = root.AddComponent<FastBulletProjectile>();
                bullet.layerMask = LayerMask.GetMask("Default", "Environment", "Ground", "Shield");
                Set(bullet, "bullet", Add("Body", root.transform, typeof(MeshRenderer)));
                GameObject trail = Add("Trail", root.transform, typeof(LineRenderer), typeof(TrailFader));
                trail.GetComponent<LineRenderer>().sharedMaterial = new Material("BulletTrail");
                Set(trail.GetComponent<TrailFader>(), "trail", trail.GetComponent<LineRenderer>());
                Set(bullet, "trailFadeout", trail.GetComponent<TrailFader>());
            });
            RegisterFx("Missile", root => root.AddComponent<Missile>());
            RegisterFx("Jericho", root =>
            {
                var subMissiles = new Transform[4];
                for (int i = 0; i < subMissiles.Length; i++)
                {
                    subMissiles[i] = Add("SubMissile " + i, root.transform, typeof(MeshRenderer)).transform;
                    subMissiles[i].localRotation = Quaternion.Euler(0, i * 10 - 15, 0);
                }
                Set(root.AddComponent<JerichoMissile>(), "subMissiles", subMissiles);
            });
            RegisterFx("Shell", root => root.AddComponent<GravityBulletProjectile>().GravityScaler = 0.5f);
        }

        /// <summary>The battle's FX pool with its prefabs.</summary>
        static void AddFxPool()
        {
            foreach (Transform prefab in Fx.Values)
                PoolManager.Pools["FX"].CreatePrefabPool(new PrefabPool(prefab));
        }

        /// <summary>
        /// A gun's prefab fields: its projectile and effects; the launchers' splash; the heavy guns shake the camera.
        /// </summary>
        static void ArmGun(Firearm gun, string weaponType)
        {
            bool isBullet = weaponType != "Missile" && weaponType != "Jericho" && weaponType != "Frag";
            gun.BulletProjectile = Fx[isBullet ? "Bullet" : weaponType == "Frag" ? "Shell" : weaponType];
            gun.MuzzleFX = Fx["MuzzleFlash"];
            gun.ImpactFX = Fx[isBullet ? "BulletImpact" : "Explosion"];
            gun.ImpactWhiffFX = Fx["BulletWhiff"];
            gun.DelayBulletDespawnTime = 0.2f;
            if (!isBullet)
                gun.DesignSpec = new GunSpec { SplashDamageRatio = 0.5f, SplashDamageRange = 10, SplashDamageMaxHitCount = 8 };
            if (weaponType == "Sniper" || !isBullet)
            {
                gun.CameraShakeDuration = 0.3f;
                gun.CameraShakeMagnitude = 0.5f;
            }
            if (gun is MissileLauncher)
            {
                Set(gun, "row", 2);
                Set(gun, "column", 2);
                Set(gun, "targetDetectingLayer", (LayerMask)LayerMask.GetMask("Default"));
            }
        }
    }
}
