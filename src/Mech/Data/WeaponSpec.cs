namespace Mech.Data
{
    /// <summary>A gun's data: FireRate is seconds per shot, ReloadTime seconds, Range and BulletSpeed in units.</summary>
    public class WeaponSpec
    {
        public FormulaValue Damage = new FormulaValue();
        public int MaxAmmo;
        public float FireRate;
        public float ReloadTime;
        public float Range;
        public float BulletSpeed;
        public int BulletsPerShoot = 1;
        public float Dispersion;
        public bool IsAutoFire;
        public int ContinuityReloadAmmoPerSecond;
    }
}
