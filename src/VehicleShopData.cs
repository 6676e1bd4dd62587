/// <summary>
/// Describes one shop vehicle offer: its mech, unlock level, promo price and timer, crafting
/// requirements and preset parts.
/// </summary>
public class VehicleShopData {
    public int UnlockLv;
    public int MechSetId;
    public int MechId;
    public float PromoPrice;
    public long PromoTimeLeft;
    public string PromoTitle;
    public bool LockByLvl;
    public CraftRequirementItem[] Requirement;
    public CraftRequirementItem[] ClaimItmes;
    public VehicleEquipped[] Parts;
}
