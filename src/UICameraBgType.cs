/// <summary>
/// Names three UI screens that a camera background can be chosen for.
/// </summary>
public enum UICameraBgType
{
    CraftDetail,
    VehicleStorage,
    VehicleShop
}
