using System.Collections.Generic;
using System.Linq;
using Mech.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Util;

namespace TurboSquad
{
    /// <summary>The signed-in player: level, league, currencies, tutorial, parts, items and vehicles (keyed by PlayerPartId).</summary>
    public class Player
    {
        public int Level = 1;
        public int League = 1;
        /// <summary>The league the player was last shown, and the highest one reached (from the profile).</summary>
        public int LastLeague = 1;
        public int MaxLeague = 1;
        public int Metal;
        public int Gems;
        public int Token;
        public Tutorial Tutorial = new Tutorial();
        public List<EquippableAttachment> InventoryParts = new List<EquippableAttachment>();
        public List<Item> Items = new List<Item>();
        public Dictionary<int, PlayerMech> Mechs = new Dictionary<int, PlayerMech>();
        public PlayerUpgrade PlayerUpgrade = new PlayerUpgrade();

        /// <summary>The player's part of that PlayerPartId, or null.</summary>
        public EquippableAttachment GetAttachment(int playerPartId) =>
            InventoryParts?.FirstOrDefault(x => x.PlayerPartId == playerPartId);

        public bool IsEnoughCurrency(CurrencyType type, int amount)
        {
            switch (type)
            {
                case CurrencyType.Metal: return Metal >= amount;
                case CurrencyType.Gems: return Gems >= amount;
                default: return Token >= amount;
            }
        }

        public bool IsEnoughItem(int itemId, int amount) => Items.Any(x => x.ID == itemId && x.Amount >= amount);

        /// <summary>
        /// Shows the league-up pop-up when the league has risen since the player was last shown it, with the
        /// server's reward only the first time that league is reached.
        /// </summary>
        public void CheckLeagueUp()
        {
            bool up = League > LastLeague, firstTime = League > MaxLeague;
            LastLeague = League;
            MaxLeague = System.Math.Max(MaxLeague, League);
            if (up)
                UIController.Instance.PlayerLeagueUpModalView.ShowLeagueUp(League, firstTime);
        }

        public void SavePlayerGems(int gems) => Gems = gems;

        public void SavePlayerMetal(int metal) => Metal = metal;

        /// <summary>The parts from the server: each is the data of its DataId with the player's state (JsonData) on top.</summary>
        public void SetupParts(PlayerAttachment[] parts) =>
            InventoryParts = FromServer(parts.Select(p => (p.DataId, p.JsonData)), id => new EquippableAttachmentDataAssetCreateRequest(id).CreatedAsset);

        public void SetupItems(PlayerItem[] items) =>
            Items = FromServer(items.Select(i => (i.DataId, i.JsonData)), id => new ItemDataAssetCreateRequest(id).CreatedAsset);

        static List<T> FromServer<T>(IEnumerable<(int DataId, string JsonData)> entries, System.Func<int, T> create) where T : class
        {
            var list = new List<T>();
            foreach ((int id, string state) in entries)
            {
                T created = create(id);
                if (created == null) continue;
                JsonConvert.PopulateObject(state, created);
                list.Add(created);
            }
            return list;
        }

        /// <summary>The vehicles from the server; a vehicle's JsonData also lists the parts fitted on it ("Parts").</summary>
        public void SetupMechs(PlayerVehicle[] vehicles)
        {
            Mechs = new Dictionary<int, PlayerMech>();
            foreach (PlayerVehicle v in vehicles)
            {
                MechVehicle vehicle = new VehicleDataAssetCreateRequest(v.DataId).CreatedAsset;
                if (vehicle == null) continue;
                JObject state = JObject.Parse(v.JsonData);
                JsonConvert.PopulateObject(v.JsonData, vehicle);
                var mech = new PlayerMech { Vehicle = vehicle };
                foreach (VehicleEquipped fitted in state["Parts"]?.ToObject<VehicleEquipped[]>() ?? new VehicleEquipped[0])
                {
                    EquippableAttachment part = GetAttachment(fitted.PartId);
                    if (part != null) Equip(mech, part, fitted.GridSide, fitted.GridAxis);
                }
                Mechs[vehicle.PlayerPartId] = mech;
            }
        }

        /// <summary>Takes the part off any vehicle and, unless side is None, fits it on the mech at grid.</summary>
        public void Equip(PlayerMech mech, EquippableAttachment part, EquipSide side, GridAxis grid)
        {
            foreach (PlayerMech m in Mechs.Values)
                foreach (List<EquippableAttachment> list in m.EquippedAttachments.Values)
                    list.Remove(part);
            part.EquippedSide = side;
            part.EquippedGrid = side == EquipSide.None ? Constants.Attachment.UnequipAxis : grid;
            if (side == EquipSide.None || mech == null) return;
            if (!mech.EquippedAttachments.ContainsKey(side)) mech.EquippedAttachments[side] = new List<EquippableAttachment>();
            mech.EquippedAttachments[side].Add(part);
        }
    }
}
