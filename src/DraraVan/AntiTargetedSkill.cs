namespace DraraVan
{
    /// <summary>A skill that keeps the mech from being targeted while IsUsing (the skill itself is issue 10's).</summary>
    public abstract class AntiTargetedSkill : MechSkill
    {
    }
}
