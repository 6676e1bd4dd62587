/*
 * Weapon kinds; an enhancement targets one of them, or every weapon with None.
 */
namespace Mech.Data
{
    public enum MechWeaponType
    {
        None,
        Rifle,
        Sniper,
        Shotgun,
        MachineGun,
        Missile,
        Jericho,
        Frag
    }
}
