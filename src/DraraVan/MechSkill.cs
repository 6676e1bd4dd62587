using Mech.Data;
using UnityEngine;

namespace DraraVan
{
    /// <summary>A vehicle skill, added to the mech root by its script name (ExobotSkillControl.SetupSkill).</summary>
    public abstract class MechSkill : MonoBehaviour
    {
        public bool IsUsing { get; protected set; }

        public abstract void Setup(PlayerMech playerMech, SkillDataSettings settings, bool isMainPlayer);

        /// <summary>reduceTime is how much sooner the cast takes effect; negative for a late call.</summary>
        public abstract void Cast(float reduceTime);

        public abstract void TryStopSkill();
    }
}
