using System.IO;
using DraraVan;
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

        static JObject Data(string bundle) => JObject.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, bundle + ".json")));

        /// <summary>The login scene: GameMain (kept across scenes) with the data control, the sign-in, the loading message.</summary>
        static void BuildLogin()
        {
            GameObject main = Add("GameMain", null, typeof(GameMain), typeof(ExoAssetControl));
            Set(main.GetComponent<GameMain>(), "craftRecipeJson",
                new TextAsset(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "craft_recipes.json"))) { name = "craft_recipes" });
            GameObject login = Add("Login", null, typeof(GameSparksFunction), typeof(LoginControl));
            Set(login.GetComponent<LoginControl>(), "gameSparksFunction", login.GetComponent<GameSparksFunction>());
            GameObject canvas = Ui("Canvas", null);
            Ui("LoadingMessage", canvas.transform, typeof(Text)).tag = "LoadingMessage";
        }

        /// <summary>Placeholder models: a part has a hit-point marker and a collider; a vehicle has its mounts.</summary>
        static void RegisterModels()
        {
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
                });
            }
            foreach (JProperty vehicle in Data(Constants.Asset.VehicleFolder).Properties())
            {
                string model = (string)vehicle.Value["Model"];
                EngineHost.CreatePrefab(Constants.Asset.VehicleFolder + "/" + model, root =>
                {
                    root.name = model;
                    var arms = root.AddComponent<MechArmsSetup>();
                    arms.Spine = Add("Spine", root.transform).transform;
                    arms.ArmsRoot = Add("ArmsRoot", arms.Spine).transform;
                    arms.Front = Add("Front", arms.ArmsRoot).transform;
                    arms.Back = Add("Back", arms.ArmsRoot).transform;
                    arms.Left = Add("Left", arms.ArmsRoot).transform;
                    arms.Right = Add("Right", arms.ArmsRoot).transform;
                    arms.AudioListener = Add("AudioListener", arms.Spine).transform;
                });
            }
        }
    }
}
