/// <summary>A material or consumable the player holds (ID above 40000), with the amount held.</summary>
public class Item
{
    public int ID;
    public string Name;
    public int Amount;
}
