namespace Mech.Data
{
    /// <summary>The anti-targeted skill: how many seconds it lasts.</summary>
    public class AntiTargetedSkillData : SkillDataSettings
    {
        public float Duration;
    }
}
