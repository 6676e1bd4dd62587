using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using Mech.Data;
using Newtonsoft.Json.Linq;
using TurboSquad;

/// <summary>
/// The game's requests to its server. Each sends an event with its attributes; the answer's script data may hold
/// the player's new state ("Player": level, currencies, tutorial, parts, items, vehicles), which is read into
/// GameMain's Player before the caller is called back with the outcome.
/// </summary>
public class GameSparksManager
{
    public static GameSparksManager Instance { get; } = new GameSparksManager();

    /// <summary>
    /// Sends one event; the callback gets whether it succeeded and the answer's script data. The connect-loading
    /// overlay, where the scene has one, is up until the answer comes.
    /// </summary>
    void Send(string eventKey, Dictionary<string, object> attributes, Action<bool, JObject> callback)
    {
        var request = new LogEventRequest().SetEventKey(eventKey);
        if (attributes != null)
            foreach (KeyValuePair<string, object> a in attributes) request.SetEventAttribute(a.Key, a.Value);
        ConnectLoadingScreen overlay = ConnectLoadingScreen.Instance;
        if (overlay != null) overlay.LoadingRequest();
        request.Send(response =>
        {
            if (overlay != null) overlay.LoadingCompleted();
            JObject data = response.HasErrors || string.IsNullOrEmpty(response.ScriptData?.JSON) ? new JObject() : JObject.Parse(response.ScriptData.JSON);
            if (!response.HasErrors) ReadPlayer(data["Player"] as JObject);
            callback?.Invoke(!response.HasErrors, data);
        });
    }

    static void ReadPlayer(JObject state)
    {
        if (state == null) return;
        Player player = GameMain.Instance.Player;
        player.Level = state.Value<int?>("Level") ?? player.Level;
        player.League = state.Value<int?>("League") ?? player.League;
        player.LastLeague = state.Value<int?>("LastLeague") ?? player.LastLeague;
        player.MaxLeague = state.Value<int?>("MaxLeague") ?? player.MaxLeague;
        player.Metal = state.Value<int?>("Metal") ?? player.Metal;
        player.Gems = state.Value<int?>("Gems") ?? player.Gems;
        player.Token = state.Value<int?>("Token") ?? player.Token;
        if (state["Tutorial"] != null) player.Tutorial.SetupTutorial(state["Tutorial"].ToObject<TutorialData[]>());
        if (state["Parts"] != null) player.SetupParts(state["Parts"].ToObject<PlayerAttachment[]>());
        if (state["Items"] != null) player.SetupItems(state["Items"].ToObject<PlayerItem[]>());
        if (state["Vehicles"] != null) player.SetupMechs(state["Vehicles"].ToObject<PlayerVehicle[]>());
    }

    static RewardData[] Rewards(JObject data) => data["Rewards"]?.ToObject<RewardData[]>() ?? new RewardData[0];

    /// <summary>The signed-in player's profile.</summary>
    public void GetPlayerData(Action<bool> callback) =>
        Send("GET_PLAYER_DATA", null, (ok, data) => callback?.Invoke(ok));

    /// <summary>Shows the answer's rewards, if any, in the reward pop-up.</summary>
    static void ShowRewards(JObject data, Action<RewardData[]> show)
    {
        RewardData[] rewards = Rewards(data);
        if (rewards.Length > 0) show(rewards);
    }

    /// <summary>The crafted part is shown in the reward pop-up before the caller is called back.</summary>
    public void CraftAttachment(int attachmentId, Action<bool> callback) =>
        Send("CRAFT_ATTACHMENT", new Dictionary<string, object> { { "AttachmentId", attachmentId } }, (ok, data) =>
        {
            if (ok) ShowRewards(data, UIController.Instance.ItemAcquiredView.ShowRewards);
            callback(ok);
        });

    /// <summary>Opens a crate: the inventory and the open detail show how many are left and the rewards are shown one by one in the reward pop-up.</summary>
    public void ClaimItem(int crateItemId, Action<bool> callback) =>
        Send("CLAIM_ITEM", new Dictionary<string, object> { { "ItemId", crateItemId } }, (ok, data) =>
        {
            if (ok)
            {
                Item crate = GameMain.Instance.Player.Items.FirstOrDefault(x => x.ID == crateItemId);
                int left = crate != null ? crate.Amount : 0;
                UIController.Instance.HangarScreen.InventoryManager.UpdateItemAmount(crateItemId, left);
                UIController.Instance.HangarScreen.MaterialDetailPanel.UpdateAmount(left);
                ShowRewards(data, UIController.Instance.ItemAcquiredView.ShowChestRewards);
            }
            callback(ok);
        });

    /// <summary>Fits a part on a vehicle at a cell; EquipSide.None takes it off.</summary>
    public void UpdAttachment(int playerPartId, int vehiclePartId, EquipSide side, GridAxis grid) =>
        Send("UPD_ATTACHMENT", new Dictionary<string, object>
        {
            { "PartId", playerPartId }, { "VehiclePartId", vehiclePartId }, { "Side", side.ToString() }, { "X", grid.X }, { "Y", grid.Y }
        }, (ok, data) =>
        {
            Player player = GameMain.Instance.Player;
            EquippableAttachment part = player.GetAttachment(playerPartId);
            if (ok && part != null) player.Equip(player.Mechs.TryGetValue(vehiclePartId, out PlayerMech mech) ? mech : null, part, side, grid);
        });

    public void TutorialProgress(Action callback, bool isComplete, string chapter, int step) =>
        Send("TUTORIAL_PROGRESS", new Dictionary<string, object> { { "Complete", isComplete }, { "Chapter", chapter }, { "Step", step } },
            (ok, data) => callback?.Invoke());

    public void ReceiveLevelUpReward(Action<bool, RewardData[]> callback) =>
        Send("LEVEL_UP_REWARD", null, (ok, data) => callback(ok, Rewards(data)));

    public void ReceiveLeagueUpReward(Action<bool, RewardData[]> callback) =>
        Send("LEAGUE_UP_REWARD", null, (ok, data) => callback(ok, Rewards(data)));

    public void GetVehicleShopList(Action<VehicleShopData[]> callback) =>
        Send("VEHICLE_SHOP_LIST", null, (ok, data) => callback(data["Shop"]?.ToObject<VehicleShopData[]>()));

    public void PurchaseVehicle(int mechSetId, int battleIndex, Action<bool> callback) =>
        Send("PURCHASE_VEHICLE", new Dictionary<string, object> { { "MechSetId", mechSetId }, { "BattleIndex", battleIndex } }, (ok, data) => callback(ok));

    public void SellVehicle(int vehicleId, int vehiclePartId, Action<bool, RewardData[]> callback) =>
        Send("SELL_VEHICLE", new Dictionary<string, object> { { "VehicleId", vehicleId }, { "VehiclePartId", vehiclePartId } }, (ok, data) => callback(ok, Rewards(data)));

    /// <summary>Chooses the vehicle for a battle slot; it becomes the vehicle the lobby and the hangar show.</summary>
    public void SetHangarSlot(int vehiclePartId, int battleIndex, Action<bool> callback) =>
        Send("SET_HANGAR_SLOT", new Dictionary<string, object> { { "VehiclePartId", vehiclePartId }, { "BattleIndex", battleIndex } }, (ok, data) =>
        {
            if (ok) UIController.Instance.VehicleId = vehiclePartId;
            callback(ok);
        });
}
