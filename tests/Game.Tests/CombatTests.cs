using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DraraVan;
using Example;
using Mech.Data;
using SickscoreGames.HUDNavigationSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CombatTests : GameTest
    {
        const string RangeAssistant = "Main UI/Canvas/Screen Center/Fire Range Assistant";

        /// <summary>
        /// The player's Rrex (with inLobby more parts) once every AI is in, 900 from the enemies, tips watched. Unless
        /// inRoom, the room is then left (hits take hit points at once) and the mech moved up to 280 from the enemies.
        /// </summary>
        static GameObject Battle(System.Action inLobby = null, bool inRoom = false)
        {
            GameObject mech = BattleFlowTests.SpawnPlayer(0, () =>
            {
                foreach (BattleTip.TipDefine tip in System.Enum.GetValues(typeof(BattleTip.TipDefine)))
                    PlayerPrefs.SetInt("BattleTip" + tip, 1);
                inLobby?.Invoke();
            });
            for (int i = 0; i < 600 && !AIControlCenter.Instance.IsAllNPCsGenerated; i++)
                Frames(1);
            if (inRoom)
                return mech;
            PhotonNetwork.LeaveRoom();
            mech.transform.position = new Vector3(-40, 0, 170);
            Frames(10);
            return mech;
        }

        static T Gun<T>(GameObject mech) where T : Firearm => mech.GetComponentsInChildren<T>().First(g => g.GetType() == typeof(T));

        static float Tilt() => Quaternion.Angle(Camera.main.GetComponent<CameraController>().RotationTilt, Quaternion.identity);

        [Fact]
        public void TheNearestEnemyInViewIsLockedAimedAtAndShotAndLosingItLevelsTheCamera()
        {
            GameObject mech = Battle();
            var aim = mech.GetComponentInChildren<ExobotAimControl>();
            var guns = mech.GetComponentInChildren<ExobotGunControl>();
            GameObject front = BattleFlowTests.AIAt(1, 0);
            Assert.Same(front.transform, aim.Target);
            Assert.Same(front, HUDNavigationSystem.Instance.CurrentTarget);
            Assert.Equal(280f, aim.TargetDistance, 3);

            // Locked on: a part is aimed at, the rifle reaches it and fires (the distance shown follows the target from 900).
            Assert.True(guns.Aim.IsOnAttachment);
            Assert.Contains(front.GetComponent<MechInfo>().MechStatus.Skip(1), part => part.transform.position == guns.Aim.Position);
            // A part whose collider is off its pivot: the aim sits on the collider's centre.
            Transform aimed = front.GetComponent<MechInfo>().MechStatus.Skip(1).First(part => part.transform.position == guns.Aim.Position).transform;
            aimed.GetComponent<BoxCollider>().center = new Vector3(0, 2, 0);
            Frames(1);
            Assert.True(guns.Aim.Position == aimed.position + aimed.TransformDirection(new Vector3(0, 2, 0)));
            Assert.True(Commands.Find(RangeAssistant + "/In Range").activeSelf);
            Assert.Equal("280m", Commands.Find(RangeAssistant + "/Distance").GetComponent<Text>().text);
            Assert.True(Gun<Rifle>(mech).CurrentAmmo < 30);

            // Up high, out of reach: the camera tilts up past its 20 degrees dead zone, the range assistant goes off.
            front.transform.position += new Vector3(0, 250, 0);
            EngineHost.Run(1, Commands.FrameTime);
            Assert.False(Commands.Find(RangeAssistant + "/In Range").activeSelf);
            float tilt = Tilt();
            Assert.True(tilt > 5);

            // Lost (all behind the player): within 0.5 s more the HUD lets go and the camera levels.
            foreach (Targetable enemy in ExobotBattleControl.Instance.TeamCtrl.TeamMechs[1])
                enemy.transform.position += new Vector3(0, 0, -600);
            Frames(10);
            Assert.Null(aim.Target);
            Frames(15);
            Assert.Null(HUDNavigationSystem.Instance.CurrentTarget);
            Assert.True(Tilt() < tilt);
            Assert.False(guns.Aim.IsOnAttachment);
            // Still without a target, the camera keeps levelling: more than half the tilt left goes within 1 s.
            float left = Tilt();
            EngineHost.Run(1, Commands.FrameTime);
            Assert.True(Tilt() < left / 2);
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>Places the enemies at (distance, degrees right of the player's facing) from the player, facing it.</summary>
        static void Place(GameObject player, params (float distance, float angle)[] places)
        {
            Targetable[] enemies = ExobotBattleControl.Instance.TeamCtrl.TeamMechs[1];
            for (int i = 0; i < enemies.Length; i++)
            {
                (float distance, float angle) = i < places.Length ? places[i] : (2000, 0);
                enemies[i].transform.position = player.transform.position + Quaternion.Euler(0, angle, 0) * Vector3.forward * distance;
                enemies[i].transform.rotation = Quaternion.Euler(0, angle + 180, 0);
            }
            Frames(10);
        }

        [Fact]
        public void SearchTakesTheNearestWithinOnePercentOfFacingSkipsCloakedMechsAndTheReloadIconNeedsEveryAutoGun()
        {
            GameObject mech = Battle();
            var aim = mech.GetComponentInChildren<ExobotAimControl>();
            Transform[] enemies = ExobotBattleControl.Instance.TeamCtrl.TeamMechs[1].Select(t => t.transform).ToArray();

            // 1 and 8 degrees off face alike (99 %): the nearer wins; 10 degrees (98 %) loses though nearer still.
            Place(mech, (200, 1), (120, 8), (80, 10));
            Assert.Same(enemies[1], aim.Target);
            // Straight ahead is 100 %, but not beyond 1000 (from the camera); out of the 35 degree cone nothing counts.
            Place(mech, (200, 1), (120, 8), (80, 10), (960, 0));
            Assert.Same(enemies[3], aim.Target);
            Place(mech, (200, 1), (120, 8), (80, 10), (985, 0));
            Assert.Same(enemies[1], aim.Target);
            Place(mech, (100, 50), (300, -45));
            Assert.Null(aim.Target);
            // A search all round within 500 also takes a mech behind: the one nearest the facing.
            var search = mech.GetComponentInChildren<MechSearchTarget>();
            Place(mech, (300, 180), (200, 170));
            Assert.Same(enemies[1], search.GetNearestTargetableByAngle(180f, 500f, true, false));

            // A cloaked mech is passed over until its skill ends; the player's own cloak holds its auto fire.
            Place(mech, (200, 1), (120, 8));
            var cloak = enemies[1].gameObject.AddComponent<AntiTargetedSkill>();
            cloak.Setup(null, new AntiTargetedSkillData { Duration = 1 }, false);
            cloak.Cast(0);
            Frames(10);
            Assert.Same(enemies[0], aim.Target);
            Frames(30);
            Assert.Same(enemies[1], aim.Target);
            var ownCloak = mech.AddComponent<AntiTargetedSkill>();
            ownCloak.Setup(null, new AntiTargetedSkillData { Duration = 1 }, true);
            ownCloak.Cast(0);
            int ammo = Gun<Rifle>(mech).CurrentAmmo;
            Frames(15);
            Assert.Equal(ammo, Gun<Rifle>(mech).CurrentAmmo);
            Frames(30);
            Assert.True(Gun<Rifle>(mech).CurrentAmmo < ammo);

            // The reload mark shows only while both auto guns (the rifle and the shotgun) reload.
            GameObject reloading = Commands.Find("Main UI/Canvas/Aim Icon/Reloading");
            Gun<Rifle>(mech).TriggerReload();
            Frames(1);
            Assert.False(reloading.activeSelf);
            Gun<Shotgun>(mech).TriggerReload();
            Frames(1);
            Assert.True(reloading.activeSelf);
            EngineHost.Run(2, Commands.FrameTime);
            Assert.False(reloading.activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>Rrex gets the other five guns.</summary>
        static void ArmAll()
        {
            TurboSquad.Player player = GameMain.Instance.Player;
            foreach ((int part, EquipSide side, int x, int y) in new[] { (3, EquipSide.Left, 0, 1), (6, EquipSide.Right, 0, 1), (9, EquipSide.Right, 1, 1),
                (7, EquipSide.Front, 1, 0), (8, EquipSide.Front, 0, 1) })
                player.Equip(player.Mechs[501], player.GetAttachment(part), side, new GridAxis(x, y));
        }

        /// <summary>The active pooled instances of the prefab.</summary>
        static GameObject[] Active(Transform prefab) =>
            EngineHost.AllSceneObjects().Where(g => g.activeInHierarchy && g.name == prefab.name + "(Clone)").ToArray();

        [Fact]
        public void InTheRoomEveryGunFiresThroughTheFireRpcWithItsEffectProjectileAndSound()
        {
            GameObject mech = Battle(ArmAll, inRoom: true);
            // The enemy 25 degrees off: targeted (within 35) but no part to lock on (within 15), so no auto fire.
            Place(mech, (280, 25));
            Firearm[] guns = mech.GetComponentsInChildren<Firearm>();
            Assert.Equal(7, guns.Select(g => g.GetType()).Distinct().Count());
            foreach (Firearm gun in guns)
            {
                int ammo = gun.CurrentAmmo, muzzleFlashes = Active(gun.MuzzleFX).Length, projectiles = Active(gun.BulletProjectile).Length;
                Assert.True(gun.StartShoot(true), gun.Name);
                Assert.Equal(gun.Name, MasterAudio.Played.Last().sound);
                Assert.Equal(ammo - 1, gun.CurrentAmmo);
                Assert.Equal(muzzleFlashes + 1, Active(gun.MuzzleFX).Length);
                Assert.Equal(projectiles + 1, Active(gun.BulletProjectile).Length);
            }
            // The shotgun's other five pellets follow one a frame.
            PhotonNetwork.LeaveRoom();
            int bullets = Active(Gun<Shotgun>(mech).BulletProjectile).Length;
            Frames(5);
            Assert.Equal(bullets + 5, Active(Gun<Shotgun>(mech).BulletProjectile).Length);
            EngineHost.Run(12, Commands.FrameTime);
            var sounds = MasterAudio.Played.Select(p => p.sound).ToList();
            Assert.Contains("MissileLauncher01_Hit", sounds);
            Assert.Equal(4, sounds.Count(s => s == "JerichoLauncher01_Hit"));
            Assert.Contains("FragLauncher01_Explosion", sounds);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void AmmoGoesAShotAtATimeAReloadDiscardsTheRestTrickleReloadTopsUpAndADestroyedGunIsSilent()
        {
            GameObject mech = Battle(ArmAll);
            Place(mech, (280, 25));
            var rifle = Gun<Rifle>(mech);
            // A reload empties the magazine at once and fills it after ReloadTime (2 s); no shots meanwhile.
            rifle.TriggerReload();
            Assert.Equal((0, WeaponState.Reloading), (rifle.CurrentAmmo, rifle.GunState));
            EngineHost.Run(1.9f, Commands.FrameTime);
            Assert.False(rifle.StartShoot(true));
            EngineHost.Run(0.2f, Commands.FrameTime);
            Assert.Equal((30, WeaponState.Idle), (rifle.CurrentAmmo, rifle.GunState));
            Assert.True(rifle.StartShoot(true));
            Assert.Equal(29, rifle.CurrentAmmo);
            typeof(BattleMain).GetProperty("CurrentGameState").SetValue(BattleMain.Instance, GameState.Debug);
            Frames(8);
            Assert.True(rifle.StartShoot(true));
            Assert.Equal(29, rifle.CurrentAmmo);
            typeof(BattleMain).GetProperty("CurrentGameState").SetValue(BattleMain.Instance, GameState.Playing);

            // The Jericho's one shot empties it: it reloads by itself (8 s).
            var jericho = Gun<JerichoMissileLauncher>(mech);
            Assert.True(jericho.StartShoot(true));
            Assert.Equal(WeaponState.Reloading, jericho.GunState);
            EngineHost.Run(8.1f, Commands.FrameTime);
            Assert.Equal(1, jericho.CurrentAmmo);

            // The machine gun tops up 5 every ReloadTime (3 s) up to its 90 and never reloads all at once.
            var machineGun = Gun<MachineGun>(mech);
            machineGun.CurrentAmmo = 82;
            machineGun.TriggerReload();
            Assert.Equal(82, machineGun.CurrentAmmo);
            EngineHost.Run(3.1f, Commands.FrameTime);
            Assert.Equal(87, machineGun.CurrentAmmo);
            EngineHost.Run(3.1f, Commands.FrameTime);
            Assert.Equal(90, machineGun.CurrentAmmo);

            // A destroyed gun neither fires nor tops up.
            machineGun.CurrentAmmo = 50;
            machineGun.GunState = WeaponState.Destroyed;
            int sounds = MasterAudio.Played.Count;
            Assert.False(machineGun.StartShoot(true));
            EngineHost.Run(3.1f, Commands.FrameTime);
            Assert.Equal((50, sounds), (machineGun.CurrentAmmo, MasterAudio.Played.Count));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TheFireAllButtonFiresTheNonAutoGunsButNotOneThatReloads()
        {
            GameObject mech = Battle(ArmAll);
            Place(mech, (280, 25));
            GameObject button = Commands.Find("Main UI/Canvas/LowerRightButtons/FireAllButton");
            var (sniper, missiles, jericho, rifle) = (Gun<Sniper>(mech), Gun<MissileLauncher>(mech), Gun<JerichoMissileLauncher>(mech), Gun<Rifle>(mech));
            int rifleAmmo = rifle.CurrentAmmo;
            Commands.Click(button);
            Assert.Equal((4, 3, 0, WeaponState.Reloading), (sniper.CurrentAmmo, missiles.CurrentAmmo, jericho.CurrentAmmo, jericho.GunState));
            // 2 s on the sniper and the pod fire again, the Jericho still reloads (8 s); the auto rifle is not the button's.
            EngineHost.Run(2, Commands.FrameTime);
            Commands.Click(button);
            Assert.Equal((3, 2, 0, rifleAmmo), (sniper.CurrentAmmo, missiles.CurrentAmmo, jericho.CurrentAmmo, rifle.CurrentAmmo));
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>The instances of the prefab that the action brings out of the pool.</summary>
        static GameObject[] Spawned(Transform prefab, System.Action action)
        {
            GameObject[] before = Active(prefab);
            action();
            return Active(prefab).Except(before).ToArray();
        }

        /// <summary>The next bullet the rifle fires by itself, within 30 frames.</summary>
        static FastBulletProjectile NextBullet(Rifle rifle)
        {
            GameObject[] shot = new GameObject[0];
            for (int i = 0; i < 30 && shot.Length == 0; i++)
                shot = Spawned(rifle.BulletProjectile, () => Frames(1));
            return shot.Single().GetComponent<FastBulletProjectile>();
        }

        [Fact]
        public void EachGunLaysOutItsShotsAndTheLaunchersKeepToTheirRanges()
        {
            GameObject mech = Battle(ArmAll);
            Place(mech, (150, 25));
            Transform bulletPrefab = Gun<Shotgun>(mech).BulletProjectile;

            // Six pellets, one a frame, over the 3 by 3 grid 0.7 apart.
            var shotgun = Gun<Shotgun>(mech);
            Vector3 Local(GameObject pellet) => shotgun.transform.InverseTransformPoint(pellet.transform.position);
            var pellets = Spawned(bulletPrefab, () => shotgun.StartShoot(true)).Select(Local).ToList();
            for (int i = 0; i < 5; i++)
                pellets.AddRange(Spawned(bulletPrefab, () => Frames(1)).Select(Local));
            var grid = new[] { new Vector3(0.7f, 0.7f), new Vector3(0, 0.7f), new Vector3(-0.7f, 0.7f), new Vector3(0.7f, 0), Vector3.zero, new Vector3(-0.7f, 0) };
            Assert.Equal(6, pellets.Count);
            Assert.All(grid.Zip(pellets), p => Assert.True(Vector3.Distance(p.First, p.Second) < 0.01f));

            // The machine gun's bullets go round six places 1.1 about its muzzle, starting straight up.
            var machineGun = Gun<MachineGun>(mech);
            Transform muzzle = machineGun.GetMuzzleTransform();
            var offsets = new List<Vector3>();
            for (int i = 0; i < 7; i++)
            {
                offsets.Add(muzzle.InverseTransformPoint(Spawned(bulletPrefab, () => machineGun.StartShoot(true)).Single().transform.position));
                Frames(3);
            }
            Assert.True(Vector3.Distance(new Vector3(0, 1.1f, 0), offsets[0]) < 0.01f && Vector3.Distance(offsets[0], offsets[6]) < 0.01f);
            Assert.True(Vector3.Distance(new Vector3(Mathf.Sin(Mathf.PI / 3), Mathf.Cos(Mathf.PI / 3)) * 1.1f, offsets[1]) < 0.01f);

            // Missiles home on the target within their 300 only; the Jericho fires from 250 on, its damage split four ways.
            var missiles = Gun<MissileLauncher>(mech);
            var jericho = Gun<JerichoMissileLauncher>(mech);
            Transform enemy = mech.GetComponentInChildren<ExobotAimControl>().Target;
            Assert.False(jericho.StartShoot(true));
            Missile missile = Spawned(missiles.BulletProjectile, () => Assert.True(missiles.StartShoot(true))).Single().GetComponent<Missile>();
            Assert.Same(enemy, missile.Settings.Target);
            Place(mech, (310, 25));
            Assert.False(missiles.StartShoot(true));
            JerichoMissile carrier = Spawned(jericho.BulletProjectile, () => Assert.True(jericho.StartShoot(true))).Single().GetComponent<JerichoMissile>();
            Assert.Equal(0.25f, Field<float>(jericho, "weaponDamageModifier"));
            Assert.Equal(40f, Vector3.Angle(carrier.transform.forward, jericho.GetMuzzleTransform().forward), 2);

            // At 150 ahead the missile homes on the part under the crosshair (here the enemy's gun).
            Place(mech, (150, 0));
            Transform gunPart = enemy.GetComponentInChildren<Firearm>().transform;
            mech.GetComponentInChildren<ExobotGunControl>().Aim.Position = gunPart.position;
            missile = Spawned(missiles.BulletProjectile, () => Assert.True(missiles.StartShoot(true))).Single().GetComponent<Missile>();
            Assert.Same(gunPart, missile.Settings.Target);
            // The frag goes above the camera's line by the range formula for 150 (half gravity, speed 50: 8.55 degrees)
            // and falls to the ground; a slower one (20), out of reach, goes flat along the line.
            var frag = Gun<FragLauncher>(mech);
            ExobotGunControl.AimInfo aim = mech.GetComponentInChildren<ExobotGunControl>().Aim;
            Vector3 line = aim.CameraStartPositionForRaycast + aim.CameraForward * 200 - frag.GetMuzzleTransform().position;
            GravityBulletProjectile shell = Spawned(frag.BulletProjectile, () => frag.StartShoot(true)).Single().GetComponent<GravityBulletProjectile>();
            Assert.Equal(8.55f, Vector3.Angle(line, Field<Vector3>(shell, "velocity")), 1);
            EngineHost.Run(6, Commands.FrameTime);
            Assert.False(shell.gameObject.activeSelf);
            Assert.Equal(0f, MasterAudio.Played.Last(p => p.sound == "FragLauncher01_Explosion").position.y, 2);
            Field<WeaponAttachment>(frag, "attachment").Spec.BulletSpeed = 20;
            shell = Spawned(frag.BulletProjectile, () => frag.StartShoot(true)).Single().GetComponent<GravityBulletProjectile>();
            Assert.Equal(0f, Vector3.Angle(line, Field<Vector3>(shell, "velocity")), 1);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void AFireRpcTakesTheSendersAimTargetAndSeedSoTheSpreadMatchesAndAnNpcSniperScatters()
        {
            GameObject mech = Battle(ArmAll);
            Place(mech, (280, 25));
            Targetable other = ExobotBattleControl.Instance.TeamCtrl.TeamMechs[1][1];
            Vector3 aimPos = mech.transform.position + new Vector3(50, 30, 400);

            // A shot as it comes from the sender: seed 42 twice gives the same spread, within the sniper's 2 degrees.
            Quaternion Shot(Sniper gun, int seed) => Spawned(gun.BulletProjectile, () => gun.GetComponentInParent<PhotonView>().RPC("Fire", PhotonTargets.All,
                0f, Field<EquipSide>(gun, "equippedSide"), Field<int>(gun, "gunIndex"), Quaternion.identity, aimPos, Vector3.forward, Vector3.forward,
                Vector3.zero, Vector3.zero, true, other.GetComponent<PhotonView>().viewID, PhotonNetwork.time, seed)).Single().transform.rotation;
            Sniper sniper = Gun<Sniper>(mech);
            Quaternion first = Shot(sniper, 42);
            Assert.Same(other.transform, mech.GetComponentInChildren<ExobotAimControl>().Target);
            Assert.True(mech.GetComponentInChildren<ExobotGunControl>().Aim.Position == aimPos);
            Assert.Equal(0f, Quaternion.Angle(first, Shot(sniper, 42)), 3);
            Assert.NotEqual(0f, Quaternion.Angle(first, Shot(sniper, 43)), 3);
            Assert.InRange(Vector3.Angle(first * Vector3.forward, aimPos - sniper.GetMuzzleTransform().position), 0.01f, 2.01f);

            // An NPC's sniper spreads 0 to 2.9 degrees in tenths, drawn from the same seed.
            Sniper npcSniper = ExobotBattleControl.Instance.TeamCtrl.TeamMechs[1].Select(t => t.GetComponentInChildren<Sniper>()).Single(s => s != null);
            Quaternion npcShot = Shot(npcSniper, 7);
            Random.InitState(7);
            float spread = Random.Range(0, 30) * 0.1f;
            Quaternion expected = Quaternion.Euler(Random.onUnitSphere * spread) * npcSniper.GetMuzzleTransform().rotation;
            Assert.Equal(0f, Quaternion.Angle(expected, npcShot), 2);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ARifleBulletHitsWhatItAimedAtAfterDistanceOverSpeedThenFadesBackIntoThePool()
        {
            GameObject mech = Battle();
            Place(mech, (200, 0));
            Rifle rifle = Gun<Rifle>(mech);
            var bullet = NextBullet(rifle);
            var hit = Field<RaycastHit>(bullet, "hit");
            Status part = hit.collider.GetComponentInParent<Status>();
            Assert.True(Field<bool>(bullet, "isHit"));
            Assert.Same(ExobotBattleControl.Instance.TeamCtrl.TeamMechs[1][0].gameObject, part.Owner);
            Assert.Equal(hit.distance / 400f, bullet.LifeTime, 4);

            // At LifeTime: the impact effect where it hit, the hit sound, the damage (offline at once); the body hides
            // and the trail fades for DelayBulletDespawnTime (0.2 s), then it is back in the pool.
            int hitPoints = part.HitPoint.Value;
            Frames(Mathf.CeilToInt(bullet.LifeTime * 30) + 1);
            Assert.Contains(Active(rifle.ImpactFX), fx => fx.transform.position == bullet.transform.position);
            Assert.Contains(MasterAudio.Played, p => p.sound == "Rifle01_Hit" && p.position == bullet.transform.position);
            Assert.True(part.HitPoint.Value < hitPoints);
            Assert.False(bullet.transform.Find("Body").gameObject.activeSelf);
            Frames(2);
            Assert.True(bullet.transform.Find("Trail").GetComponent<Renderer>().material.color.a < 1);
            Frames(5);
            Assert.False(bullet.gameObject.activeSelf);

            // The part it aimed at goes while it flies: it whiffs and goes back to the pool all the same.
            bullet = NextBullet(rifle);
            Object.Destroy(Field<RaycastHit>(bullet, "hit").collider.gameObject);
            Frames(Mathf.CeilToInt(bullet.LifeTime * 30) + 9);
            Assert.False(bullet.gameObject.activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        class Counter : IManagedUpdate
        {
            public int UpdateEntityID { get; set; }
            public int Updates;
            public void ManagedUpdate(float deltaTime) => Updates++;
        }

        [Fact]
        public void BulletsMissTargetsRunningOutOfRangeShieldsTakeHitsEffectsDespawnAndTheUpdateManagerHas512Slots()
        {
            GameObject mech = Battle(ArmAll);
            Rifle rifle = Gun<Rifle>(mech);

            // 290 ahead: a target running away at 150 (within 20 degrees of the shot) would be out of the rifle's 300
            // when the bullet arrives: a miss; running sideways or toward it, a hit.
            Place(mech, (290, 0));
            var agent = ExobotBattleControl.Instance.TeamCtrl.TeamMechs[1][0].GetComponent<UnityEngine.AI.NavMeshAgent>();
            foreach ((Vector3 velocity, bool isHit) in new[] { (new Vector3(0, 0, 150), false), (new Vector3(150, 0, 0), true), (new Vector3(0, 0, -150), true) })
            {
                agent.velocity = velocity;
                Assert.Equal(isHit, Field<bool>(NextBullet(rifle), "isHit"));
            }

            // A shield in the line takes the sniper's bullet; without it a rifle bullet whiffs at the end of its range.
            Place(mech);
            var shield = Scenes.Add("Shield", null, typeof(BoxCollider), typeof(Forge3D.Forcefield_Mobile));
            shield.layer = LayerMask.NameToLayer("Shield");
            shield.transform.position = mech.transform.position + new Vector3(0, 5, 60);
            shield.GetComponent<BoxCollider>().size = new Vector3(40, 40, 1);
            Sniper sniper = Gun<Sniper>(mech);
            Assert.True(sniper.StartShoot(true));
            Frames(3);
            Assert.Single(shield.GetComponent<Forge3D.Forcefield_Mobile>().Hits);
            Assert.Equal("Sniper01_Hit", MasterAudio.Played.Last().sound);
            Object.Destroy(shield);
            Frames(1);
            var bullet = Spawned(rifle.BulletProjectile, () => Assert.True(rifle.StartShoot(true))).Single().transform;
            Frames(24);
            GameObject whiff = Active(rifle.ImpactWhiffFX).Single();
            Assert.True(whiff.transform.position == bullet.position);

            // The whiff's Despawner counts only unpaused time to its 0.5 s; then the pool has it to spawn again.
            var despawner = whiff.GetComponent<Despawner>();
            despawner.IsPaused = true;
            Frames(30);
            Assert.True(whiff.activeSelf);
            despawner.IsPaused = false;
            Frames(16);
            Assert.False(whiff.activeSelf);

            // 512 updates at most, each once a frame; the next one is refused with the error, a descheduled one stops.
            var manager = ProjectileUpdateManager.Instance;
            Counter[] counters = Enumerable.Range(0, 513).Select(i => new Counter { UpdateEntityID = -1 - i }).ToArray();
            foreach (Counter counter in counters.Take(512))
                manager.Schedule(counter);
            Assert.Empty(EngineHost.Errors);
            manager.Schedule(counters[512]);
            manager.DeSchedule(counters[0]);
            Frames(2);
            Assert.All(counters.Skip(1).Take(511), c => Assert.Equal(2, c.Updates));
            Assert.Equal((0, 0), (counters[0].Updates, counters[512].Updates));
            Assert.Equal(new[] { "Out of managed update pool, increase updateLength to solve this." }, EngineHost.Errors);
            // The freed slot takes the next one.
            var late = new Counter { UpdateEntityID = -600 };
            manager.Schedule(late);
            Frames(1);
            Assert.Equal(1, late.Updates);
        }
    }
}
