/// <summary>An item that is opened for rewards; opening takes UsageAmount of it.</summary>
public class Crate : Item
{
    public enum IconType { None, Attachment, Vehicle }

    public int UsageAmount = 1;
    public CrateReward[] Rewards;
    public IconType SpriteType;
    public string SpriteName;

    /// <summary>The crate's picture: a part's or a vehicle's sprite named SpriteName, else the material icon of its ID.</summary>
    public UnityEngine.Sprite GetSprite()
    {
        switch (SpriteType)
        {
            case IconType.Attachment: return UIController.Instance.GetWeaponAtlasSprite(SpriteName);
            case IconType.Vehicle: return UIController.Instance.GetVehicleSprite(SpriteName);
            default: return UIController.Instance.GetMaterialsIcon(ID.ToString());
        }
    }
}
