namespace DraraVan
{
    /// <summary>The base of skills that keep the mech from being targeted while IsUsing (no vehicle of the data has one).</summary>
    public abstract class AntiTargetedSkill : MechSkill
    {
    }
}
