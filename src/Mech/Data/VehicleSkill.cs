using Newtonsoft.Json;
using UnityEngine;

namespace Mech.Data
{
    public class VehicleSkill
    {
        public string SkillName;
        public float Cooldown;
        public SkillDataSettings[] SkillDatas;

        /// <summary>The skill's icon, an asset named after the skill in the skill folder.</summary>
        [JsonIgnore] public Sprite Icon => Resources.Load<Sprite>(TurboSquad.Constants.Asset.VehicleSkillFolder + "/" + SkillName);
    }
}
