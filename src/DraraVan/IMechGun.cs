/*
 * A gun's contract for its controller: it is set up with its owner transform, attachment,
 * controller, side and index, then started, stopped and stepped by Fire with the elapsed time and
 * aim rotation, and it reports its state, range and in-range flag.
 */
using Mech.Data;
using UnityEngine;

namespace DraraVan
{
    /// <summary>What ExobotGunControl needs of a gun.</summary>
    public interface IMechGun
    {
        WeaponState GunState { get; }
        bool IsAutoFire { get; }
        bool IsInFireRange { get; set; }
        float Range { get; }
        void Setup(Transform attachmentOwner, WeaponAttachment weaponAttachment, ExobotGunControl gunCtrl, EquipSide side, int weaponIndex);
        bool StartShoot(bool isForceShoot = false);
        void StopShoot();
        void Fire(float deltaTime, Quaternion weaponRotation);
    }
}
