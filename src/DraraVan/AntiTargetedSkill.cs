using Mech.Data;
using UnityEngine;

namespace DraraVan
{
    /// <summary>
    /// While in use the mech cannot be targeted and its guns hold their auto fire; it lasts the skill's Duration, or
    /// until one of its guns fires.
    /// </summary>
    public class AntiTargetedSkill : MechSkill
    {
        private float duration;
        private float timer;

        public override void Setup(PlayerMech playerMech, SkillDataSettings settings, bool isMainPlayer)
        {
            duration = ((AntiTargetedSkillData)settings).Duration;
            GetComponentInChildren<ExobotGunControl>().SetupAntiTargetedSkill(this);
        }

        /// <summary>A late cast (negative reduceTime) is that much shorter.</summary>
        public override void Cast(float reduceTime)
        {
            IsUsing = true;
            timer = Mathf.Max(-reduceTime, 0);
        }

        public override void TryStopSkill()
        {
            IsUsing = false;
        }

        private void Update()
        {
            if (!IsUsing)
                return;
            timer += Time.deltaTime;
            if (timer >= duration)
                IsUsing = false;
        }
    }
}
