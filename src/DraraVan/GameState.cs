namespace DraraVan
{
    /// <summary>The battle's state; in Debug the guns spend no ammo.</summary>
    public enum GameState
    {
        Playing,
        Debug
    }
}
