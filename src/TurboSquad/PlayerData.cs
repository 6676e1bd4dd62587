/*
 * Plain data holders with public fields and no behaviour: a currency and cost pair for a battle
 * slot, timing and status values for an upgrade slot, a suggested part upgrade, and a part id
 * flagged as attachment or not.
 */
namespace TurboSquad
{
    public struct BattleSlotPrice
    {
        public CurrencyType Type;
        public int Cost;

        public BattleSlotPrice(CurrencyType type, int cost)
        {
            Type = type;
            Cost = cost;
        }
    }

    /// <summary>
    /// Unlike the structs here, this is a class, so every holder of a reference sees the same field
    /// changes.
    /// </summary>
    public class UpgradeSlotInfo
    {
        public int DataId;
        public int PlayerPartId;
        public int NextLevel;
        public double EndTime;
        public float CurrentRealtime;
        public int Status;
        public bool IsFree;
    }

    public struct RecommendUpgradePart
    {
        public int DataId;
        public int PlayerPartId;
        public int NextLevel;

        public RecommendUpgradePart(int dataId, int partId, int nextLv)
        {
            this.DataId = dataId;
            this.PlayerPartId = partId;
            this.NextLevel = nextLv;
        }
    }

    public struct LevelUpData
    {
        public int PlayerPartId;
        public bool IsAttachment;
        public LevelUpData(int playerPartId, bool isAttachment)
        {
            PlayerPartId = playerPartId;
            IsAttachment = isAttachment;
        }
    }
}
