/// <summary>An item that is opened for rewards; opening takes UsageAmount of it.</summary>
public class Crate : Item
{
    public enum IconType { None, Attachment, Vehicle }

    public int UsageAmount = 1;
    public CrateReward[] Rewards;
    public IconType SpriteType;
    public string SpriteName;
}
