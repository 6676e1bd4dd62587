using System;
using System.Collections.Generic;
using System.Linq;

namespace TurboSquad
{
    /// <summary>The player's part upgrades under way, one slot each; OnUpgradeAttachmentSeccess tells the views when one is done.</summary>
    public class PlayerUpgrade
    {
        public event Action<int> OnUpgradeAttachmentSeccess;

        public List<UpgradeSlotInfo> UpgradeSlots = new List<UpgradeSlotInfo>();

        public bool IsUpgrading(int playerPartId) => UpgradeSlots.Any(x => x.PlayerPartId == playerPartId);

        /// <summary>An upgrade is done: the part reaches its slot's level and the slot is freed.</summary>
        public void UpgradeAttachmentSeccess(int playerPartId)
        {
            UpgradeSlotInfo slot = UpgradeSlots.FirstOrDefault(x => x.PlayerPartId == playerPartId);
            Mech.Data.EquippableAttachment part = GameMain.Instance.Player.GetAttachment(playerPartId);
            if (slot == null || part == null) return;
            UpgradeSlots.Remove(slot);
            part.Level = slot.NextLevel;
            part.CalculateStats();
            OnUpgradeAttachmentSeccess?.Invoke(playerPartId);
        }
    }
}
