/// <summary>A reward granted: Id as in the crate rewards, the amount, and the player's new part for a part reward.</summary>
public class RewardData
{
    public int Id;
    public int Amount;
    public int PartId;
}
