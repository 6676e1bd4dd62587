/// <summary>An amount of a currency (ID below 1000) or of an item.</summary>
public class CraftRequirementItem
{
    public int ID;
    public int Amount;
}
