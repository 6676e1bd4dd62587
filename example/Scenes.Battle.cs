/*
 * Builds the battle scene in code and registers the mech prefab every pilot spawns as. Each
 * builder creates objects with Add or Ui, then wires their scripts' fields by name with Set, so
 * every field name string here must match the script exactly. The three snapshot textures are
 * shared between scenes: the login scene's MechSnapshotControl gets the whole array, and the mech
 * selection shows entry i on button i. BuildBattle lays out the ground, camera, battle controls
 * and spawn points, then calls BuildMainUi and BuildMechSelection before adding the one-time tips.
 */
using BehaviorDesigner.Runtime;
using DraraVan;
using SickscoreGames.HUDNavigationSystem;
using TurboSquad;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        public const string Battle = "Exobot_Battle";

        /// <summary>The mech snapshots: MechSnapshotControl renders into them, the mech selection shows them.</summary>
        static readonly RenderTexture[] MechSnapshots = { Snapshot(0), Snapshot(1), Snapshot(2) };

        /// <summary>
        /// Each texture is 256 by 256 with a 16-bit depth buffer, so the mech drawn into it is
        /// depth-sorted; the index only makes the names distinct, MechSnapshot0 to MechSnapshot2.
        /// </summary>
        static RenderTexture Snapshot(int index) => new RenderTexture(256, 256, 16) { name = "MechSnapshot" + index };

        /// <summary>The lobby's matchmaking panel: the seconds searched, the estimate and the cancel button.</summary>
        public static MatchmakingUIControl AddMatchmakingUi(Transform parent)
        {
            // The panel's script is added first so the cancel button below can be wired straight
            // to its CancelSearchMatch.
            GameObject panel = Ui("Matchmaking", parent, typeof(MatchmakingUIControl));
            var control = panel.GetComponent<MatchmakingUIControl>();
            var cancel = Ui("Cancel", panel.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
            cancel.onClick.AddPersistentListener(control.CancelSearchMatch);
            // Set takes the field name as a string, so renaming a field on MatchmakingUIControl
            // breaks this wiring without any compile error.
            Set(control, "cancelSearchMatchButton", cancel);
            Set(control, "searchMatchSecNumber", Ui("Seconds", panel.transform, typeof(Text)).GetComponent<Text>());
            Set(control, "searchMatchEST", Ui("EST", panel.transform, typeof(Text)).GetComponent<Text>());
            return control;
        }

        /// <summary>The persistent parts the login scene holds: the matchmaking and the mech snapshot camera.</summary>
        static void AddLoginBattleParts()
        {
            Add("Matchmaking", null, typeof(MatchmakingControl));
            // The camera is a child of the snapshot object and is handed to it together with the
            // shared texture array.
            var snapshot = Add("MechSnapshot", null, typeof(MechSnapshotControl)).GetComponent<MechSnapshotControl>();
            var camera = Add("Mech Camera", snapshot.transform, typeof(Camera)).GetComponent<Camera>();
            // A disabled Camera draws nothing on its own each frame, while Camera.Render can still
            // draw it on demand.
            camera.enabled = false;
            Set(snapshot, "snapshots", MechSnapshots);
            Set(snapshot, "mechCamera", camera);
            // The offset is 6 up and 14 along z, and the rotation is 15 degrees down and 180
            // around; both are passed as plain vectors for the control to apply.
            Set(snapshot, "cameraOffset", new Vector3(0, 6, 14));
            Set(snapshot, "cameraRotation", new Vector3(15, 180, 0));
        }

        /// <summary>The mech every pilot is spawned as; ExobotCustomizationControl builds it from the instantiation data.</summary>
        static void RegisterExobot()
        {
            // This builder adds every component itself, unlike the prefabs registered with a type
            // list after the lambda.
            EngineHost.CreatePrefab("Exobot", root =>
            {
                foreach (var type in new[] { typeof(PhotonView), typeof(MechInfo), typeof(SpaceEntityStatus), typeof(Targetable), typeof(CombatDamageHandler),
                    typeof(PhotonRPCAdapter), typeof(Rigidbody), typeof(PhotonAnimatorView), typeof(RimColorFXControl), typeof(AITargetHatredControl),
                    typeof(MovePositionHistory) })
                    root.AddComponent(type);
                // The navigation, behaviour tree and extra AI components are added switched off,
                // and nothing shown here enables them.
                root.AddComponent<NavMeshAgent>().enabled = false;
                root.AddComponent<BehaviorTree>().enabled = false;
                root.AddComponent<ExtraAIControl>().enabled = false;
                // The four control children share one Mech Control parent, but each is given the
                // mech's root transform as mechRoot rather than that parent.
                Transform control = Add("Mech Control", root.transform).transform;
                var custom = root.AddComponent<ExobotCustomizationControl>();
                // Set hands back the component it was given, so one line both wires the aim
                // control's mechRoot and passes that control to ExobotCustomizationControl.
                Set(custom, "aimControl", Set(Add("Aim", control, typeof(ExobotAimControl)).GetComponent<ExobotAimControl>(), "mechRoot", root.transform));
                // The target search gets mechRoot but is not assigned to any field of the
                // customization control.
                Set(Add("Search Target", control, typeof(MechSearchTarget)).GetComponent<MechSearchTarget>(), "mechRoot", root.transform);
                Set(custom, "skillControl", Set(Add("Skill", control, typeof(ExobotSkillControl)).GetComponent<ExobotSkillControl>(), "mechRoot", root.transform));
                Set(custom, "gunControl", Set(Add("Guns", control, typeof(ExobotGunControl)).GetComponent<ExobotGunControl>(), "mechRoot", root.transform));
            });
        }

        /// <summary>
        /// The battle: the teams' spawn points 900 apart on the ground (the mechs see each other, out of every gun's
        /// range), the battle's controls with the FX pool, the main camera, the HUD ("Main UI", "Joystick UI", the
        /// navigation system holding the target), the mech selection with its tips, and the one-time battle tips.
        /// </summary>
        static void BuildBattle()
        {
            // The box is 2000 wide and deep and 1 high. Centred at y -0.5, its top face lies at y
            // 0, where the spawn points stand, and it reaches 1000 each way, well past their ±450.
            GameObject ground = Add("Ground", null, typeof(BoxCollider));
            // NameToLayer returns -1 when the project has no layer named Ground, and Unity rejects
            // -1 as a layer.
            ground.layer = LayerMask.NameToLayer("Ground");
            ground.GetComponent<BoxCollider>().size = new Vector3(2000, 1, 2000);
            ground.transform.position = new Vector3(0, -0.5f, 0);

            // The MainCamera tag is what Camera.main looks for. At z -520, 60 up and facing +z by
            // default, the camera sits 70 behind team 0's spawn line and looks toward team 1.
            GameObject camera = Add("Main Camera", null, typeof(Camera), typeof(CameraController), typeof(ZombotCameraShake));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 60, -520);

            // One object carries all the battle's controls and the only PhotonView among them.
            GameObject battle = Add("Battle", null, typeof(PhotonView), typeof(AIControlCenter), typeof(ExobotBattleControl), typeof(BattleMain),
                typeof(PlayerRecordControl), typeof(MechBuilder), typeof(MechSpawnControl), typeof(ProjectileUpdateManager));
            AddFxPool();
            // A fixed view ID gives this scene object the same ID on every client, which Photon
            // relies on to match it across the network.
            battle.GetComponent<PhotonView>().viewID = 1;
            var spawns = battle.GetComponent<MechSpawnControl>();
            // There are two teams of five points each. Each team's points are grouped under a Team
            // 0 or Team 1 child of the battle object.
            for (int team = 0; team < 2; team++)
            {
                var points = new Transform[5];
                Transform teamPoints = Add("Team " + team, battle.transform).transform;
                for (int i = 0; i < 5; i++)
                {
                    points[i] = Add(i.ToString(), teamPoints).transform;
                    // Here x is i*20-40, giving -40, -20, 0, 20 and 40, so the five mechs stand 20
                    // apart, centred on x 0. Team 0 is at z -450 and team 1 at 450, which puts
                    // them 900 apart.
                    points[i].position = new Vector3(i * 20 - 40, 0, team == 0 ? -450 : 450);
                    // Team 0 keeps rotation 0 and faces +z, while team 1 is turned 180 and faces
                    // -z, so the two lines face each other.
                    points[i].rotation = Quaternion.Euler(0, team * 180, 0);
                }
                // The string builds the field names team0SpawnPoints and team1SpawnPoints.
                Set(spawns, "team" + team + "SpawnPoints", points);
            }

            BuildMainUi();
            Add("HUD Navigation System", null, typeof(HUDNavigationSystem));
            GameObject joystickUi = Ui("Joystick UI", null);
            joystickUi.tag = "Joystick UI";
            // The joystick is nested three levels down: Joystick UI, then Canvas, then Ultimate
            // Joystick Movement, then Joystick.
            Ui("Joystick", Ui("Ultimate Joystick Movement", Ui("Canvas", joystickUi.transform).transform).transform);
            BuildMechSelection();

            var tip = Add("Battle Tip", null, typeof(BattleTip)).GetComponent<BattleTip>();
            Transform tipCanvas = Ui("Canvas", tip.transform).transform;
            var panels = new GameObject[3];
            // texts[i] is shown on the panel for TipDefine value i, so this order must follow that
            // enum's numbering.
            string[] texts = { "Move with the left stick; your guns fire at the enemy you face.", "Destroy the enemy team's mechs.", "Parts can be shot off: aim at an enemy's guns." };
            for (int i = 0; i < 3; i++)
            {
                // Each panel is named by casting i to TipDefine, and tipPanels is filled in the
                // same index order, so panel i serves the enum value numbered i.
                panels[i] = Ui(((BattleTip.TipDefine)i).ToString(), tipCanvas, typeof(Text));
                panels[i].GetComponent<Text>().text = texts[i];
                // Every panel's close button calls the same CloseTip.
                Ui("Close", panels[i].transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddPersistentListener(tip.CloseTip);
                panels[i].SetActive(false);
            }
            Set(tip, "tipPanels", panels);
        }

        static void BuildMainUi()
        {
            GameObject mainUi = Ui("Main UI", null);
            mainUi.tag = "Main UI";
            Transform canvas = Ui("Canvas", mainUi.transform).transform;

            // The aim icon and its RELOADING text are assigned as plain members rather than
            // through Set, and both start hidden.
            var aim = Ui("Aim Icon", canvas, typeof(AimIconControl)).GetComponent<AimIconControl>();
            aim.UIComponent = Ui("Icon", aim.transform, typeof(Image)).GetComponent<Image>();
            aim.UIComponent.gameObject.SetActive(false);
            aim.Reloading = Ui("Reloading", aim.transform, typeof(Text));
            aim.Reloading.GetComponent<Text>().text = "RELOADING";
            aim.Reloading.SetActive(false);

            // The range assistant hangs under a Screen Center object. Its in-range mark starts
            // hidden, and its distance label is wired by name.
            var range = Ui("Fire Range Assistant", Ui("Screen Center", canvas).transform, typeof(FireRangeAssistant)).GetComponent<FireRangeAssistant>();
            GameObject inRange = Ui("In Range", range.transform, typeof(Image));
            inRange.SetActive(false);
            Set(range, "inRangeMark", inRange);
            Set(range, "distanceLabel", Ui("Distance", range.transform, typeof(Text)).GetComponent<Text>());

            Transform buttons = Ui("LowerRightButtons", canvas).transform;
            // The skill button carries an Animator and starts hidden. Its cooldown fill starts at
            // 0, so no cooldown overlay shows on the icon.
            GameObject skill = Ui("SkillButton", buttons, typeof(Image), typeof(Button), typeof(Animator));
            var cooldown = Ui("CooldownIcon", skill.transform, typeof(Image)).GetComponent<Image>();
            cooldown.fillAmount = 0;
            Ui("TimerLabel", cooldown.transform, typeof(Text));
            Ui("SkillIcon", skill.transform, typeof(Image));
            skill.SetActive(false);
            Ui("FireAllButton", buttons, typeof(Image), typeof(Button));
            AddDamageTexts(canvas);

            // The single Weapon entry is wired with its ammo fill and animator, hidden so it never
            // shows itself, and handed to the generator as typeTemplate.
            var weapons = Ui("Weapons", canvas, typeof(WeaponTypeGenerator)).GetComponent<WeaponTypeGenerator>();
            GameObject weapon = Ui("Weapon", weapons.transform, typeof(WeaponStatusHandler), typeof(Animator));
            Ui("Name", weapon.transform, typeof(Text));
            Set(weapon.GetComponent<WeaponStatusHandler>(), "ammoFill", Ui("Ammo", weapon.transform, typeof(Image)).GetComponent<Image>());
            Set(weapon.GetComponent<WeaponStatusHandler>(), "animator", weapon.GetComponent<Animator>());
            weapon.SetActive(false);
            Set(weapons, "typeTemplate", weapon.GetComponent<WeaponStatusHandler>());
        }

        /// <summary>The panel to pick a mech: a button a mech (its snapshot, name and level), the countdown fill, and loading tips.</summary>
        static void BuildMechSelection()
        {
            var selection = Add("Mech Selection", null, typeof(MechSelectionControl)).GetComponent<MechSelectionControl>();
            GameObject panel = Ui("Panel", Ui("Canvas", selection.transform).transform);
            // All four arrays are sized by the snapshot count of three, so button, image, name and
            // level i all belong to mech i.
            var buttons = new Button[MechSnapshots.Length];
            var images = new RawImage[MechSnapshots.Length];
            var names = new Text[MechSnapshots.Length];
            var levels = new Text[MechSnapshots.Length];
            for (int i = 0; i < MechSnapshots.Length; i++)
            {
                GameObject mech = Ui("Mech " + i, panel.transform, typeof(RawImage), typeof(Button));
                buttons[i] = mech.GetComponent<Button>();
                // i is passed as an argument value, so each button keeps its own index 0, 1 or 2
                // for SelectMech.
                buttons[i].onClick.AddPersistentListener(selection.SelectMech, i);
                images[i] = mech.GetComponent<RawImage>();
                // Each button shows the snapshot texture with the same index that
                // MechSnapshotControl renders into.
                images[i].texture = MechSnapshots[i];
                names[i] = Ui("Name", mech.transform, typeof(Text)).GetComponent<Text>();
                levels[i] = Ui("Level", mech.transform, typeof(Text)).GetComponent<Text>();
            }
            Set(selection, "panelRoot", panel);
            Set(selection, "mechSelectButtons", buttons);
            Set(selection, "mechSelectImages", images);
            Set(selection, "mechNames", names);
            Set(selection, "mechLevels", levels);
            // countDownSliders takes an array, and one fill image goes into it.
            Set(selection, "countDownSliders", new[] { Ui("CountDown", panel.transform, typeof(Image)).GetComponent<Image>() });

            var tips = Ui("Tips", panel.transform, typeof(LoadingScreenGameTip)).GetComponent<LoadingScreenGameTip>();
            Set(tips, "displayTexture", Ui("Picture", tips.transform, typeof(RawImage)).GetComponent<RawImage>());
            Set(tips, "displayTip", Ui("Tip", tips.transform, typeof(Text)).GetComponent<Text>());
            // Only the second tip has a picture; the other two carry text alone.
            Set(tips, "tips", new[]
            {
                new GameTipPack { Tip = "A part at zero armour falls off, and its gun with it." },
                new GameTipPack { Texture = new Texture { name = "Tip_Enhancer" }, Tip = "Enhancers boost the parts around them." },
                new GameTipPack { Tip = "Shotguns hit hard up close; snipers reach the farthest." }
            });
            // The whole selection panel starts hidden.
            panel.SetActive(false);
        }
    }
}
