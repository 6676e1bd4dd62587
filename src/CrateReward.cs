/// <summary>A possible reward of a crate: a currency (below 1000), a vehicle (1000-1999), a part or an item.</summary>
public class CrateReward
{
    public int RewardId;
}
