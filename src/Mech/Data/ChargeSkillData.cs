using UnityEngine;

namespace Mech.Data
{
    /// <summary>A dash: the force, how long the skill lasts, and how the force is applied.</summary>
    public class ChargeSkillData : SkillDataSettings
    {
        public float ChargeForce;
        public float ChargeTime;
        public ForceMode ForceMode;
    }
}
