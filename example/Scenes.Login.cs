/*
 * Builds the login scene and registers placeholder prefabs for every part and vehicle listed in
 * the JSON data under StreamingAssets. BuildLogin places GameMain, with the craft recipes read
 * from disk, beside the sign-in objects and points LoginControl at the lobby scene. RegisterModels
 * walks the attachment and vehicle data and creates one prefab per model under its asset folder.
 * Part prefabs that name a WeaponType also get the matching gun class from Guns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DraraVan;
using Mech.Data;
using Newtonsoft.Json.Linq;
using TurboSquad;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace Example
{
    public static partial class Scenes
    {
        public const string Login = "Exobot_Login";

        /// <summary>
        /// Reads StreamingAssets/&lt;bundle&gt;.json afresh on every call and parses it.
        /// File.ReadAllText throws if the file is missing, and JObject.Parse throws unless the top
        /// level is a JSON object.
        /// </summary>
        static JObject Data(string bundle) => JObject.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, bundle + ".json")));

        /// <summary>The login scene: GameMain (kept across scenes) with the data control, the sign-in (then the lobby), the loading message.</summary>
        static void BuildLogin()
        {
            GameObject main = Add("GameMain", null, typeof(GameMain), typeof(ExoAssetControl));
            // The recipe text is read from disk once, when the scene is built, and wrapped in a
            // TextAsset named craft_recipes.
            Set(main.GetComponent<GameMain>(), "craftRecipeJson",
                new TextAsset(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "craft_recipes.json"))) { name = "craft_recipes" });
            GameObject login = Add("Login", null, typeof(GameSparksFunction), typeof(LoginControl));
            Set(login.GetComponent<LoginControl>(), "gameSparksFunction", login.GetComponent<GameSparksFunction>());
            Set(login.GetComponent<LoginControl>(), "lobbyScene", Lobby);
            GameObject canvas = Ui("Canvas", null);
            Ui("LoadingMessage", canvas.transform, typeof(Text)).tag = "LoadingMessage";
            AddLoginBattleParts();
        }

        /// <summary>The gun class of each weapon type of the data.</summary>
        static readonly Dictionary<string, Type> Guns = new Dictionary<string, Type>
        {
            ["Rifle"] = typeof(Rifle), ["Sniper"] = typeof(Sniper), ["Shotgun"] = typeof(Shotgun), ["MachineGun"] = typeof(MachineGun),
            ["Missile"] = typeof(MissileLauncher), ["Jericho"] = typeof(JerichoMissileLauncher), ["Frag"] = typeof(FragLauncher)
        };

        /// <summary>
        /// Placeholder models: a part has a hit-point marker and a collider, a weapon its gun, muzzle and effects; a
        /// vehicle has its mounts (the parts around its body), size and body collider.
        /// </summary>
        static void RegisterModels()
        {
            // The prefab path is AttachmentFolder/Model. The builder lambda captures this
            // iteration's part and model, so each prefab reads its own data.
            foreach (JProperty part in Data(Constants.Asset.AttachmentDataFolder).Properties())
            {
                string model = (string)part.Value["Model"];
                EngineHost.CreatePrefab(Constants.Asset.AttachmentFolder + "/" + model, root =>
                {
                    root.name = model;
                    root.AddComponent<BoxCollider>();
                    var marker = Add("HUD", root.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
                    marker.sharedMaterial = new Material("HitPointMarker");
                    Set(root.AddComponent<AttachmentHitpointHUD>(), "HUD", new Renderer[] { marker });
                    if (model == ShieldedPart) AddShield(root);
                    // Parts without a WeaponType stop here, with only the collider and hit-point
                    // marker. Any WeaponType that is present must be a key in Guns, or the indexer
                    // throws KeyNotFoundException.
                    if (part.Value["WeaponType"] == null) return;
                    // Adds the looked-up Type and casts the result to Firearm. Each gun gets the
                    // model as its Name and a new GunSpec.
                    var gun = (Firearm)root.AddComponent(Guns[(string)part.Value["WeaponType"]]);
                    gun.Name = model;
                    gun.DesignSpec = new GunSpec();
                    Set(gun, "muzzle", Add("Muzzle", root.transform, typeof(Muzzle)).transform);
                    ArmGun(gun, (string)part.Value["WeaponType"]);
                });
            }
            foreach (JProperty vehicle in Data(Constants.Asset.VehicleFolder).Properties())
            {
                string model = (string)vehicle.Value["Model"];
                EngineHost.CreatePrefab(Constants.Asset.VehicleFolder + "/" + model, root =>
                {
                    root.name = model;
                    var arms = root.AddComponent<MechArmsSetup>();
                    // The four mounts are children of ArmsRoot, so their local positions are
                    // offsets from a point 2 units up the spine.
                    arms.Spine = Add("Spine", root.transform).transform;
                    arms.ArmsRoot = Add("ArmsRoot", arms.Spine).transform;
                    arms.ArmsRoot.localPosition = new Vector3(0, 2, 0);
                    arms.Front = Add("Front", arms.ArmsRoot).transform;
                    arms.Front.localPosition = new Vector3(2, 0, 4);
                    arms.Back = Add("Back", arms.ArmsRoot).transform;
                    arms.Back.localPosition = new Vector3(2, 0, -4);
                    arms.Left = Add("Left", arms.ArmsRoot).transform;
                    arms.Left.localPosition = new Vector3(-4, 0, 0);
                    arms.Right = Add("Right", arms.ArmsRoot).transform;
                    arms.Right.localPosition = new Vector3(2, 0, 0);
                    arms.AudioListener = Add("AudioListener", arms.Spine).transform;
                    root.AddComponent<VehicleDefinition>().Size = new Vector3(6, 8, 6);
                    // The hull is sized from the 6 by 8 by 6 Size just set on VehicleDefinition.
                    AddHull(root, root.GetComponent<VehicleDefinition>().Size);
                });
            }
        }
    }
}
