/*
 * Shows what a level-up changed for one owned attachment or vehicle, as rows of stat, new value
 * and gain. ShowModal closes every existing row and then looks up the part by id in the player's
 * inventory or mech table. The matching setup fills the header and calls CreateInfo with a running
 * index. CreateInfo reuses pooled LevelUpInfo rows and instantiates more only when the index
 * passes the pool size. For an unknown id only a warning is logged, and the panel is not shown.
 * Closing hides the panel and raises the lobby's upgrade-check flag.
 */
using System.Collections.Generic;
using System.Linq;
using Mech.Data;
using static TurboSquad.Constants;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpModalView : ModalBackEvent
{
    /// <summary>
    /// Row pool that grows but never shrinks; ShowModal closes every row before refilling from
    /// index 0.
    /// </summary>
    private List<LevelUpInfo> infoList = new List<LevelUpInfo>();

    [SerializeField] private GameObject propertyPrefab;
    [SerializeField] private Transform root;
    [SerializeField] private Image partIcon;
    [SerializeField] private Image vehicleIcon;
    [SerializeField] private Button closeBtn;
    [SerializeField] private Text nameText;
    [SerializeField] private Text levelText;

    private EquippableAttachment attachment;
    private PlayerMech vehicle;
    
    private void Start()
    {
        closeBtn.onClick.AddListener(CloseModal);
    }

    public void ShowModal(int playerPartId, bool isAttachment)
    {
        //Clear
        for (int i = 0; i < infoList.Count; i++)
        {
            infoList[i].Close();
        }

        if (isAttachment)
        {
            SetupAttachmentInfo(playerPartId);
        }
        else
        {
            SetupVehicleInfo(playerPartId);
        }
    }

    /// <summary>
    /// Routes the back action through the close button's listeners, so it behaves exactly like a
    /// click.
    /// </summary>
    public override void BackEvent()
    {
        closeBtn.onClick?.Invoke();
    }

    public Transform GetCloseBtn()
    {
        return closeBtn.transform;
    }

    private void SetupAttachmentInfo(int playerPartId)
    {
        attachment = GameMain.Instance.Player.InventoryParts.Where(x => x.PlayerPartId == playerPartId).FirstOrDefault();
        if (attachment == null)
        {
            Debug.LogWarning("Invalid Attachment Part Id: " + playerPartId);
            return;
        }

        // Attachments show the part icon's parent container; vehicles show the vehicle icon
        // itself.
        partIcon.transform.parent.gameObject.SetActive(true);
        vehicleIcon.gameObject.SetActive(false);

        partIcon.sprite = UIController.Instance.GetEquipmentSprite(attachment.Model);
        nameText.text = attachment.Name;
        levelText.text = attachment.Level.ToString();

        int index = 0;

        //Level
        CreateInfo(index, UIController.Instance.GetAttachmentPropertyIcon("level"), "LEVEL", attachment.Level, 1);
        index++;

        //Armor
        float oldValue = Formula.Calculation(attachment.MaxArmor.FormulaId, attachment.Level - 1, attachment.MaxArmor.MaxLevel, attachment.MaxArmor.Max, attachment.MaxArmor.Min);
        float newValue = Formula.Calculation(attachment.MaxArmor.FormulaId, attachment.Level, attachment.MaxArmor.MaxLevel, attachment.MaxArmor.Max, attachment.MaxArmor.Min);
        float increaseValue = newValue - oldValue;
        CreateInfo(index, UIController.Instance.GetAttachmentPropertyIcon("armor"), "ARMOR", newValue, increaseValue);
        index++;

        //Power
        WeaponAttachment weaponAttachment = (WeaponAttachment)attachment;
        oldValue = Formula.Calculation(weaponAttachment.Spec.Damage.FormulaId, attachment.Level - 1, weaponAttachment.Spec.Damage.MaxLevel, weaponAttachment.Spec.Damage.Max, weaponAttachment.Spec.Damage.Min);
        newValue = Formula.Calculation(weaponAttachment.Spec.Damage.FormulaId, attachment.Level, weaponAttachment.Spec.Damage.MaxLevel, weaponAttachment.Spec.Damage.Max, weaponAttachment.Spec.Damage.Min);
        // Power passes both damage values through the attack formula with the same ammo, fire-rate
        // and reload inputs, so only damage moves the result.
        float oldResult = Formula.CalculationAttack(oldValue, weaponAttachment.Spec.MaxAmmo, weaponAttachment.Spec.FireRate, weaponAttachment.Spec.ReloadTime);
        float newResult = Formula.CalculationAttack(newValue, weaponAttachment.Spec.MaxAmmo, weaponAttachment.Spec.FireRate, weaponAttachment.Spec.ReloadTime);
        increaseValue = newResult - oldResult;
        // Attachments always produce three rows: level, armor and power.
        CreateInfo(index, UIController.Instance.GetAttachmentPropertyIcon("power"), "POWER", newResult, increaseValue);

        uGUIPanelManager.uGUIManager.instance.SetPanelStateInst(gameObject.name, uGUIPanelManager.PanelState.Show, true);
    }

    private void SetupVehicleInfo(int playerPartId)
    {
        if (!GameMain.Instance.Player.Mechs.ContainsKey(playerPartId))
        {
            Debug.LogWarning("Invalid Vehicle Part Id: " + playerPartId);
            return;
        }

        this.vehicle = GameMain.Instance.Player.Mechs[playerPartId];
        partIcon.transform.parent.gameObject.SetActive(false);
        vehicleIcon.gameObject.SetActive(true);
        this.vehicleIcon.sprite = UIController.Instance.GetStorageIcon(vehicle.Vehicle.Id);
        nameText.text = vehicle.Vehicle.Name;
        levelText.text = vehicle.Vehicle.Level.ToString();

        int index = 0;

        //Level
        CreateInfo(index, UIController.Instance.GetAttachmentPropertyIcon("level"), "LEVEL", vehicle.Vehicle.Level, 1);
        index++;

        //Armor
        float oldValue = Formula.Calculation(vehicle.Vehicle.MaxArmor.FormulaId, vehicle.Vehicle.Level - 1, vehicle.Vehicle.MaxArmor.MaxLevel, vehicle.Vehicle.MaxArmor.Max, vehicle.Vehicle.MaxArmor.Min);
        float newValue = Formula.Calculation(vehicle.Vehicle.MaxArmor.FormulaId, vehicle.Vehicle.Level, vehicle.Vehicle.MaxArmor.MaxLevel, vehicle.Vehicle.MaxArmor.Max, vehicle.Vehicle.MaxArmor.Min);
        float increaseValue = newValue - oldValue;
        CreateInfo(index, UIController.Instance.GetAttachmentPropertyIcon("armor"), "ARMOR", newValue, increaseValue);
        index++;

        //Speed
        oldValue = Formula.Calculation(vehicle.Vehicle.Speed.FormulaId, vehicle.Vehicle.Level - 1, vehicle.Vehicle.Speed.MaxLevel, vehicle.Vehicle.Speed.Max, vehicle.Vehicle.Speed.Min);
        newValue = Formula.Calculation(vehicle.Vehicle.Speed.FormulaId, vehicle.Vehicle.Level, vehicle.Vehicle.Speed.MaxLevel, vehicle.Vehicle.Speed.Max, vehicle.Vehicle.Speed.Min);
        increaseValue = newValue - oldValue;
        // Speed and max speed get a row only if they actually rose. A vehicle therefore shows two
        // to four rows, and index always points at the next free slot.
        if (increaseValue > 0)
        {
            CreateInfo(index, UIController.Instance.GetAttachmentPropertyIcon("speed"), "SPEED", newValue, increaseValue);
            index++;
        }

        //Max Speed
        oldValue = Formula.Calculation(vehicle.Vehicle.MaxSpeed.FormulaId, vehicle.Vehicle.Level - 1, vehicle.Vehicle.MaxSpeed.MaxLevel, vehicle.Vehicle.MaxSpeed.Max, vehicle.Vehicle.MaxSpeed.Min);
        newValue = Formula.Calculation(vehicle.Vehicle.MaxSpeed.FormulaId, vehicle.Vehicle.Level, vehicle.Vehicle.MaxSpeed.MaxLevel, vehicle.Vehicle.MaxSpeed.Max, vehicle.Vehicle.MaxSpeed.Min);
        increaseValue = newValue - oldValue;
        if (increaseValue > 0)
        {
            CreateInfo(index, UIController.Instance.GetAttachmentPropertyIcon("max speed"), "MAX SPEED", newValue, increaseValue);
            index++;
        }

        uGUIPanelManager.uGUIManager.instance.SetPanelStateInst(gameObject.name, uGUIPanelManager.PanelState.Show, true);
    }

    private void CreateInfo(int index, Sprite icon, string title, float newValue, float increaseValue)
    {
        // Indices are used in order from 0, so at most one row is added per call.
        if (index >= infoList.Count)
        {
            GameObject instance = Instantiate(propertyPrefab, root);
            // Forces unit scale after parenting to root.
            instance.transform.localScale = Vector3.one;
            LevelUpInfo info = instance.GetComponent<LevelUpInfo>();
            infoList.Add(info);
        }

        infoList[index].Init(icon, title, newValue, increaseValue);
    }

    private void CloseModal()
    {
        uGUIPanelManager.uGUIManager.instance.SetPanelStateInst(gameObject.name, uGUIPanelManager.PanelState.Hide, true);
        // After hiding, sets the lobby token controller's CheckLoginUpgrade flag.
        UIController.Instance.LobbyManager.LobbyTokenAnimControl.CheckLoginUpgrade = true;
    }
}
