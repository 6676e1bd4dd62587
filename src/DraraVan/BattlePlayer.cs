namespace DraraVan
{
    /// <summary>A pilot in a battle (MechInfo.Data).</summary>
    public class BattlePlayer
    {
    }
}
