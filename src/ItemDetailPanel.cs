using Mech.Data;
using UnityEngine;

/// <summary>The detail of a part in the hangar: its kind, icons, power rating (armour for parts that are no gun) and fire type.</summary>
public class ItemDetailPanel : MonoBehaviour
{
    [SerializeField] private ItemDetailLevelPR levelPR;

    public void Init(EquippableAttachment part)
    {
        var weapon = part as WeaponAttachment;
        string type = weapon != null ? "Weapon" : part is AttachmentEnhancer ? "Mod" : "Armor";
        int pr = weapon != null
            ? Formula.CalculationAttack(weapon.Spec.Damage.Value, weapon.Spec.MaxAmmo, weapon.Spec.FireRate, weapon.Spec.ReloadTime)
            : (int)part.MaxArmor.Value;
        string fireType = weapon == null ? string.Empty : weapon.Spec.IsAutoFire ? "AUTO" : "MANUAL";
        levelPR.SetLevelPR(type, UIController.Instance.GetEquipmentSprite(part.Model), UIController.Instance.GetGridStyleSprite(part.GridStyle), pr, fireType);
        uGUIPanelManager.uGUIManager.SetPanelState(gameObject.name, uGUIPanelManager.PanelState.Show, true);
    }

    /// <summary>The close button.</summary>
    public void Close()
    {
        uGUIPanelManager.uGUIManager.SetPanelState(gameObject.name, uGUIPanelManager.PanelState.Hide, true);
    }
}
