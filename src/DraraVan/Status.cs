using UI.Battle.Presenters;
using UnityEngine;

namespace DraraVan
{
    /// <summary>The hit points of a mech's part (SpaceEntityStatus: of its body).</summary>
    public class Status : MonoBehaviour
    {
        public GameObject Owner { get; set; }
        /// <summary>Its place in MechInfo.MechStatus.</summary>
        public int Index { get; set; }
        public ReactiveInt HitPoint { get; } = new ReactiveInt();
        public bool IsDead => HitPoint.Value <= 0;

        /// <summary>A part's armour with its enhancements; the presenter beside it holds the part's attachment.</summary>
        public virtual int MaxHitPoint => (int)GetComponent<AttachmentHitPointPresenter>().Paramters.Attachment.EnhancedProperty.MaxArmor.FinalValue;
    }
}
