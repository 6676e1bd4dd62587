using DraraVan;
using Mech.Data;
using UnityEngine;

namespace UI.Battle.Presenters
{
    /// <summary>
    /// Shows a part's hit points on its marker (only the main player's parts keep a HUD); a part at zero is destroyed:
    /// its gun stops for good and it can no longer be targeted.
    /// </summary>
    public class AttachmentHitPointPresenter : MonoBehaviour
    {
        public class Parameters
        {
            public EquippableAttachment Attachment;
            public PlayerMech Mech;
            public ExobotSkillControl SkillHandler;
            public AttachmentHitpointHUD HUD;
        }

        public Parameters Paramters = new Parameters();
        private Status status;

        private void Awake()
        {
            status = GetComponent<Status>();
            status.HitPoint.OnChanged += Present;
        }

        private void OnDestroy()
        {
            status.HitPoint.OnChanged -= Present;
        }

        private void Present(int hitPoint)
        {
            if (Paramters.HUD != null)
                Paramters.HUD.SetHUDColor((float)hitPoint / status.MaxHitPoint);

            if (hitPoint > 0)
                return;

            Firearm gun = GetComponent<Firearm>();
            if (gun != null)
                gun.GunState = WeaponState.Destroyed;
            GetComponent<Targetable>().IsActive = false;
        }
    }
}
