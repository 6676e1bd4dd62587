namespace Mech.Data
{
    /// <summary>What selling a vehicle gives, for each vehicle level (index = level).</summary>
    public class SellPartData
    {
        public CraftRequirementItem[][] ObtainItems;
    }
}
