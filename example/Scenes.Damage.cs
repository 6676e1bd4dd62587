using DraraVan;
using Forge3D;
using Newtonsoft.Json.Linq;
using TurboSquad;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The part model that carries a force field in front of it.</summary>
        const string ShieldedPart = "Plating02";

        /// <summary>The icon of every vehicle skill of the data, named after the skill.</summary>
        static void RegisterSkillIcons()
        {
            foreach (JProperty vehicle in Data(Constants.Asset.VehicleFolder).Properties())
            {
                string skill = (string)vehicle.Value["VehicleSkill"]["SkillName"];
                EngineHost.RegisterAsset(Constants.Asset.VehicleSkillFolder + "/" + skill, new Sprite("Skill_" + skill));
            }
        }

        /// <summary>A force field on the Shield layer: bullets strike it before the part behind it.</summary>
        static void AddShield(GameObject part)
        {
            GameObject shield = Add("Shield", part.transform, typeof(BoxCollider), typeof(Forcefield_Mobile));
            shield.layer = LayerMask.NameToLayer("Shield");
            shield.transform.localPosition = new Vector3(0, 0, 1);
            shield.GetComponent<BoxCollider>().size = new Vector3(3, 3, 0.2f);
        }

        /// <summary>A vehicle's hull (a renderer that flashes on hits, a collider on which the body is hit) and its thrusters, culled out of the main camera's view.</summary>
        static void AddHull(GameObject vehicle, Vector3 size)
        {
            GameObject body = Add("Body", vehicle.transform, typeof(MeshRenderer), typeof(BoxCollider));
            body.GetComponent<MeshRenderer>().sharedMaterial = new Material("Hull");
            body.GetComponent<BoxCollider>().size = size;
            body.GetComponent<BoxCollider>().center = new Vector3(0, size.y / 2, 0);

            Transform thrusters = Add("Thrusters", vehicle.transform).transform;
            var flames = new ParticleSystem[2];
            for (int i = 0; i < 2; i++)
            {
                flames[i] = Add(i == 0 ? "Left" : "Right", thrusters, typeof(ParticleSystem), typeof(MeshRenderer), typeof(CustomParticleCulling)).GetComponent<ParticleSystem>();
                flames[i].GetComponent<MeshRenderer>().sharedMaterial = new Material("Flame");
                flames[i].GetComponent<CustomParticleCulling>().target = flames[i];
                var main = flames[i].main;
                main.startSizeMultiplier = 2f;
            }
            Set(vehicle.AddComponent<ThrusterParticleControl>(), "trusterInfos",
                new[] { new ThrusterInfo { LeftThrusterParticles = new[] { flames[0] }, RightThrusterParticles = new[] { flames[1] } } });
        }

        /// <summary>The damage labels over the HUD: white on a body, orange on a part.</summary>
        static void AddDamageTexts(Transform canvas)
        {
            var texts = Ui("Damage Texts", canvas, typeof(DamageTextGenerator)).GetComponent<DamageTextGenerator>();
            GameObject template = Ui("Damage", texts.transform, typeof(Text));
            template.SetActive(false);
            Set(texts, "textTemplate", template.GetComponent<Text>());
            Set(texts, "targetColors", new[] { Color.white, new Color(1f, 0.6f, 0f) });
        }
    }
}
