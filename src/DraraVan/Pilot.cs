namespace DraraVan
{
    /// <summary>A human or AI pilot of a battle and its place (set by TeamControl.AddToTeam).</summary>
    public class Pilot
    {
        public string PilotId;
        public bool IsAI;
        public TeamSetup TeamSetup;
    }
}
