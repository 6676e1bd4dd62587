using System;
using System.Collections.Generic;
using System.Linq;

namespace TurboSquad
{
    /// <summary>The player's part upgrades under way, one slot each; OnUpgradeAttachmentSuccess tells the views when one is done.</summary>
    public class PlayerUpgrade
    {
        public event Action<int> OnUpgradeAttachmentSuccess;

        public List<UpgradeSlotInfo> UpgradeSlots = new List<UpgradeSlotInfo>();

        public bool IsUpgrading(int playerPartId) => UpgradeSlots.Any(x => x.PlayerPartId == playerPartId);
    }
}
