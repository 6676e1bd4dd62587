/*
 * The four sides of a vehicle that parts can go on, plus None.
 */
namespace Mech.Data
{
    public enum EquipSide
    {
        None,
        Front,
        Back,
        Left,
        Right
    }
}
