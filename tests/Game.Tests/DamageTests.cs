using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using DraraVan;
using Example;
using Mech.Data;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DamageTests : GameTest
    {
        const string Pilot = BattleFlowTests.Pilot;

        /// <summary>Enters the battle with every tip watched, picks the mech and waits until all the AI are in.</summary>
        static GameObject Spawn(int mech, Action beforePick = null)
        {
            BattleFlowTests.EnterBattle();
            foreach (BattleTip.TipDefine tip in Enum.GetValues(typeof(BattleTip.TipDefine)))
                BattleTip.Instance.ShowTip(tip, false);
            BattleTip.Instance.CloseTip();
            beforePick?.Invoke();
            Commands.Click(Commands.Find("Mech Selection/Canvas/Panel/Mech " + mech));
            for (int i = 0; i < 600 && !AIControlCenter.Instance.IsAllNPCsGenerated; i++)
                Frames(1);
            Frames(10);
            return MechSpawnControl.Instance.CurrentPlayerMech;
        }

        /// <summary>The charge's push: 30 forward and, less a frame's gravity, 15 up.</summary>
        static void AssertCharged(Rigidbody body)
        {
            Assert.Equal((0f, 30f), (body.velocity.x, body.velocity.z));
            Assert.InRange(body.velocity.y, 14.5f, 15f);
        }

        static Status[] Statuses(GameObject mech) => mech.GetComponent<MechInfo>().MechStatus;

        static int[] HitPoints(params Status[] statuses) => statuses.Select(s => s.HitPoint.Value).ToArray();

        static Text[] DamageLabels() =>
            Commands.Find("Main UI/Canvas/Damage Texts").GetComponentsInChildren<Text>().Where(t => t.name == "Damage(Clone)").ToArray();

        [Fact]
        public void AHitDealsItsShareOfTheDamageOnceToEachTargetThroughTheMasterAndTheVictimTurnsOnTheAttacker()
        {
            // The shotgun's spec splashes half a hit around it (its prefab's setting).
            GameObject player = Spawn(0, () => AttachmentPool.Instance.Pool["Shotgun01"].GetComponent<Firearm>().DesignSpec =
                new GunSpec { SplashDamageRatio = 0.5f, SplashDamageRange = 2, SplashDamageMaxHitCount = 8 });
            GameObject brute = BattleFlowTests.AIAt(1, 0);
            Status body = Statuses(brute)[0], gun = Statuses(brute)[1], plating = Statuses(brute)[2];
            var shotgun = player.GetComponentInChildren<Shotgun>();
            var weapon = Field<WeaponAttachment>(shotgun, "attachment");
            weapon.Vehicle.DamageModifier = 0.5f;
            int perHit = (int)(weapon.EnhancedProperty.Damage.FinalValue / 6 * 0.5f), splash = perHit / 2;
            Assert.Equal(1, perHit % 2); // odd, so that the splash is floored
            int[] before = HitPoints(body, gun, plating);

            // The gun is hit alone; the plating's shield takes a bullet for it: the plating (two colliders in the
            // splash) and the hull around it take the splash once each.
            shotgun.OnHitTarget(gun.transform.position, gun.gameObject);
            shotgun.OnHitTarget(plating.transform.position, plating.transform.Find("Shield").gameObject);
            Assert.Equal(new[] { before[0] - splash, before[1] - perHit - splash, before[2] - perHit - splash }, HitPoints(body, gun, plating));
            Assert.Equal(2 * perHit + 3 * splash, PlayerRecordControl.Instance.DamageDealt[Pilot]);
            Assert.Equal(new[] { perHit, splash, perHit, splash, splash }.Select(d => d.ToString()), DamageLabels().Select(t => t.text));
            Assert.Equal(Color.white, DamageLabels()[4].color);
            Assert.Same(player, brute.GetComponent<BehaviorTree>().GetVariable("AttackTarget"));
            // The hull flashes, then takes its colour back.
            Renderer hull = brute.GetComponentInChildren<VehicleDefinition>().transform.Find("Body").GetComponent<Renderer>();
            Assert.Equal(new Color(1f, 0.25f, 0.25f), hull.material.color);
            Frames(4);
            Assert.Equal(Color.white, hull.material.color);

            // A team mate is not harmed; a hit worth nothing still takes 1, and so does its splash.
            Status friend = Statuses(BattleFlowTests.AIAt(0, 1))[1];
            int friendHp = friend.HitPoint.Value;
            shotgun.OnHitTarget(friend.transform.position, friend.gameObject);
            Assert.Equal(friendHp, friend.HitPoint.Value);
            weapon.Vehicle.DamageModifier = 0;
            shotgun.OnHitTarget(gun.transform.position, gun.gameObject);
            Assert.Equal(before[1] - perHit - splash - 2, gun.HitPoint.Value);

            // The attacking AI drops a target its hit kills.
            Status rifle = Statuses(player)[1];
            rifle.HitPoint.Value = 1;
            brute.GetComponentInChildren<MachineGun>().OnHitTarget(rifle.transform.position, rifle.gameObject);
            Assert.Null(brute.GetComponent<BehaviorTree>().GetVariable("AttackTarget"));

            // A status index out of range only warns.
            List<string> warnings = Logs(LogType.Warning);
            player.GetComponent<CombatDamageHandler>().ApplyDamage(gun.transform.position, gun.gameObject, 5, 9);
            Assert.StartsWith("Mech status index is outside bound", warnings.Single());

            // Out of a room the master lowers the hit points itself, with the damage text, and records nothing.
            PhotonNetwork.LeaveRoom();
            weapon.Vehicle.DamageModifier = 0.5f;
            int dealt = PlayerRecordControl.Instance.DamageDealt[Pilot], gunHp = gun.HitPoint.Value;
            shotgun.OnHitTarget(gun.transform.position, gun.gameObject);
            Assert.Equal(gunHp - perHit - splash, gun.HitPoint.Value);
            Assert.Equal(dealt, PlayerRecordControl.Instance.DamageDealt[Pilot]);
            Assert.Equal(splash.ToString(), DamageLabels().Last().text);

            // The player's part marker: green, yellow, red, hidden at zero.
            Status plate = Statuses(player)[4];
            Renderer marker = plate.transform.Find("HUD").GetComponent<Renderer>();
            var colors = new List<Color> { marker.material.color };
            foreach (int hp in new[] { 100, 45 })
            {
                plate.HitPoint.Value = hp;
                colors.Add(marker.material.color);
            }
            Assert.Equal(new[] { new Color(0, 1, 0, 0.75f), new Color(1, 1, 0, 0.75f), new Color(1, 0, 0, 0.75f) }, colors);
            plate.HitPoint.Value = 0;
            Assert.False(marker.enabled);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ADestroyedPartsGunStopsADestroyedAIComesBackAsItsNextMechAndThePlayerPicksAnother()
        {
            GameObject player = Spawn(1);
            GameObject brute = BattleFlowTests.AIAt(1, 0), dart = BattleFlowTests.AIAt(1, 1);
            var bruteGun = brute.GetComponentInChildren<MachineGun>();
            var playerGun = player.GetComponentInChildren<MachineGun>();
            var launcher = player.GetComponentInChildren<MissileLauncher>();

            // A part at zero: its gun is destroyed and fires no more, its marker hides, it cannot be targeted.
            Status playerGunPart = playerGun.GetComponent<Status>();
            playerGunPart.HitPoint.Value = 1;
            bruteGun.OnHitTarget(playerGun.transform.position, playerGun.gameObject);
            Assert.Equal(WeaponState.Destroyed, playerGun.GunState);
            Assert.False(playerGun.StartShoot(true));
            Assert.False(playerGun.transform.Find("HUD").GetComponent<Renderer>().enabled);
            Assert.False(playerGun.GetComponent<Targetable>().IsActive);

            // The bodies at zero: the AI's mech and the player's are destroyed.
            MechInfo dartInfo = dart.GetComponent<MechInfo>();
            int dartMech = dartInfo.OperatingVehicleIndex;
            Statuses(dart)[0].HitPoint.Value = 1;
            launcher.OnHitTarget(dart.transform.position, dart.GetComponentInChildren<VehicleDefinition>().transform.Find("Body").gameObject);
            Statuses(player)[0].HitPoint.Value = 1;
            bruteGun.OnHitTarget(player.transform.position, player.GetComponentInChildren<VehicleDefinition>().transform.Find("Body").gameObject);
            Assert.True(MatchmakingControl.Instance.PlayerMechs["npc-04"][dartMech].IsDestroyed);
            Assert.False(dart.GetComponent<Targetable>().IsActive);
            Assert.DoesNotContain(dart.GetComponent<Targetable>(), ExobotBattleControl.Instance.TeamCtrl.TeamMechs[1]);
            Assert.False(dart.GetComponent<NavMeshAgent>().enabled || dart.GetComponent<BehaviorTree>().enabled || dart.GetComponent<ExtraAIControl>().enabled);
            Assert.False(Commands.Find("Main UI/Canvas/LowerRightButtons/SkillButton").GetComponent<Button>().interactable);
            Assert.True(MatchmakingControl.Instance.PlayerMechs[Pilot][1].IsDestroyed);

            // Three seconds on the wrecks are gone and the player's panel shows the lost mech greyed.
            EngineHost.Run(2.9f, Commands.FrameTime);
            Assert.False(Commands.Find("Mech Selection/Canvas/Panel").activeSelf);
            EngineHost.Run(0.2f, Commands.FrameTime);
            Assert.True(dart == null && player == null);
            Assert.True(Commands.Find("Mech Selection/Canvas/Panel").activeSelf);
            Assert.False(Commands.Find("Mech Selection/Canvas/Panel/Mech 1").GetComponent<Button>().interactable);
            Assert.Equal(Color.gray, Commands.Find("Mech Selection/Canvas/Panel/Mech 1/Name").GetComponent<Text>().color);

            // The AI pilot comes back 9 to 12 seconds after, at its place, as its surviving mech.
            EngineHost.Run(5.8f, Commands.FrameTime);
            Assert.True(AIControlCenter.Instance.GeneratedAIEntities["npc-04"] == null);
            EngineHost.Run(3.2f, Commands.FrameTime);
            GameObject back = AIControlCenter.Instance.GeneratedAIEntities["npc-04"];
            Assert.Equal(1 - dartMech, back.GetComponent<MechInfo>().OperatingVehicleIndex);
            Assert.True(back.transform.position == MechSpawnControl.Instance.GetSpawnPoint(1, 1).position);
            Assert.Contains(back.GetComponent<Targetable>(), ExobotBattleControl.Instance.TeamCtrl.TeamMechs[1]);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TheSkillButtonChargesOnceCoolsDownAndAnAIsAgentComesBackOnTheGround()
        {
            GameObject player = Spawn(1);
            GameObject button = Commands.Find("Main UI/Canvas/LowerRightButtons/SkillButton");
            Assert.True(button.activeSelf);
            Assert.Equal("Skill_Charge", button.transform.Find("SkillIcon").GetComponent<Image>().sprite.name);
            var charge = player.GetComponent<ChargeSkill>();
            var body = player.GetComponent<Rigidbody>();

            // Cast 0.3 s after the click; the push (forward, half as much up) comes at the end of the frame.
            Commands.Click(button);
            Commands.Click(button);
            Frames(7);
            Assert.False(charge.IsUsing);
            Frames(2);
            Assert.True(charge.IsUsing);
            AssertCharged(body);
            Assert.Equal("Reload", button.GetComponent<Animator>().CurrentState);
            EngineHost.Run(1.4f, Commands.FrameTime);
            Assert.True(charge.IsUsing);
            EngineHost.Run(0.2f, Commands.FrameTime);
            Assert.False(charge.IsUsing);
            Assert.True(player.transform.position.z > -450 + 30 * 1.5f);

            // The cooldown counts down with its fill; after it the button casts again.
            EngineHost.Run(1.4f, Commands.FrameTime);
            Image cooldown = button.transform.Find("CooldownIcon").GetComponent<Image>();
            Assert.Equal("06.9", cooldown.transform.Find("TimerLabel").GetComponent<Text>().text);
            Assert.InRange(cooldown.fillAmount, 0.3f, 0.31f);
            Commands.Click(button);
            EngineHost.Run(7.1f, Commands.FrameTime);
            Assert.Equal(("", 0f, "SkillLoad"), (cooldown.transform.Find("TimerLabel").GetComponent<Text>().text, cooldown.fillAmount, button.GetComponent<Animator>().CurrentState));
            Assert.True(body.velocity == Vector3.zero);
            Commands.Click(button);
            Frames(10);
            AssertCharged(body);

            // A cast that arrives 0.2 s late waits only 0.1 s.
            var skillControl = player.GetComponentInChildren<ExobotSkillControl>();
            EngineHost.Run(10.1f, Commands.FrameTime);
            skillControl.RemoteCastSkill(PhotonNetwork.time - 0.2);
            Frames(2);
            Assert.False(charge.IsUsing);
            Frames(2);
            Assert.True(charge.IsUsing);
            // Set up once more for the same mech: the button is ready again.
            skillControl.SetupSkill(MatchmakingControl.Instance.PlayerMechs[BattleFlowTests.Pilot][1], true);
            Assert.True(button.GetComponent<Button>().interactable);

            // An AI's agent is off while it charges (0.3 s after the call): back once it lands, or after 7 s off the ground.
            GameObject brute = BattleFlowTests.AIAt(1, 0);
            var agent = brute.GetComponent<NavMeshAgent>();
            var aiSkill = brute.GetComponentInChildren<ExobotSkillControl>();
            aiSkill.CastSkill();
            EngineHost.Run(2.5f, Commands.FrameTime);
            Assert.False(agent.enabled);
            Assert.True(brute.transform.position.y > 2);
            EngineHost.Run(1, Commands.FrameTime);
            Assert.True(agent.enabled);
            EngineHost.Run(10, Commands.FrameTime);
            brute.transform.position += Vector3.right * 1500;
            aiSkill.CastSkill();
            EngineHost.Run(7.1f, Commands.FrameTime);
            Assert.False(agent.enabled);
            EngineHost.Run(0.4f, Commands.FrameTime);
            Assert.True(agent.enabled);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void EveryMechRecordsItsPositionsAndAnAIsThrustersBurnWithItsSpeedAndPauseOutOfView()
        {
            GameObject player = Spawn(0);
            var history = player.GetComponent<MovePositionHistory>();
            var positions = Field<Vector3[]>(history, "recordedPositions");
            var times = Field<double[]>(history, "recordedTimes");
            Assert.Equal(Application.targetFrameRate, positions.Length);

            // A sample every 0.1 s (or the frame after), over a ring of targetFrameRate samples; the mech moves a unit a frame.
            int start = Field<int>(history, "recordIndex");
            for (int frame = 1; frame <= 30; frame++)
            {
                player.transform.position = new Vector3(-40, 0, frame);
                Frames(1);
            }
            int n = positions.Length, end = Field<int>(history, "recordIndex");
            Assert.InRange((end - start + n) % n, 7, 10);
            for (int i = (start + 1) % n; i != end; i = (i + 1) % n)
            {
                int previous = (i + n - 1) % n;
                Assert.InRange(positions[i].z - positions[previous].z, 3, 4);
                Assert.Equal((positions[i].z - positions[previous].z) / 30, times[i] - times[previous], 3);
            }
            double lastTime = times[(end + n - 1) % n];
            EngineHost.Run(3.1f, Commands.FrameTime);
            Assert.True(times.Min() > lastTime);

            // The master's AI burn their thrusters with the agent's speed: the flames at full size on the move, none at rest.
            GameObject bot = BattleFlowTests.AIAt(1, 2);
            ParticleSystem[] flames = bot.GetComponentsInChildren<ParticleSystem>();
            Assert.Equal(2, flames.Length);
            bot.GetComponent<NavMeshAgent>().SetDestination(bot.transform.position + new Vector3(0, 0, -20));
            Frames(2);
            Assert.All(flames, f => Assert.Equal(2f, f.main.startSize.constant, 3));
            EngineHost.Run(6, Commands.FrameTime);
            Assert.All(flames, f => Assert.Equal(0f, f.main.startSize.constant));
            Assert.All(player.GetComponentsInChildren<ParticleSystem>(), f => Assert.Equal(2f, f.main.startSize.constant));

            // Its flames play while the place it was built at is in the main camera's view; the player turned round, they pause and hide.
            Assert.All(flames, f => Assert.True(f.isPlaying && f.GetComponent<Renderer>().enabled));
            player.transform.rotation = Quaternion.Euler(0, 180, 0);
            Frames(1);
            Assert.All(flames, f => Assert.True(f.isPaused && !f.GetComponent<Renderer>().enabled));
            player.transform.rotation = Quaternion.identity;
            Frames(1);
            Assert.All(flames, f => Assert.True(f.isPlaying && f.GetComponent<Renderer>().enabled));
            Assert.Empty(EngineHost.Errors);
        }
    }
}
