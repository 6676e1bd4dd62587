using System.Collections.Generic;
using System.Linq;
using DraraVan;
using Mech.Data;
using TurboSquad;
using UnityEngine;
using UnityEngine.UI;
using uGUIPanelManager;

/// <summary>
/// The lobby, the first screen. Opening it shows its panel and the lobby preview with the current vehicle
/// and its parts, then reports the mech ready and checks for a tutorial to start.
/// </summary>
public class LobbyManager : ScreenBase
{
    public LobbyTokenAnimControl LobbyTokenAnimControl;

    [SerializeField] private Button battleBtn;
    /// <summary>Indexed by LobbyPopup.Type.</summary>
    [SerializeField] private Button[] menuBtns;
    [SerializeField] private Button[] equipBtns;

    private Transform mechRoot;
    private GameObject mechModel;

    public override void Open(params object[] args)
    {
        uGUIManager.instance.SetPanelStateInst(gameObject.name, PanelState.Show, true);
        UIController.Instance.Enable3DRoot(UIController.Mech3DRootEnum.Lobby);
        ShowMech();
        CheckBattleBtn();
        UIController.Instance.MechReady();
        UIController.Instance.CallTutorialTrigger(true);
    }

    public override void Close()
    {
        UIController.Instance.Enable3DRoot(UIController.Mech3DRootEnum.None);
        uGUIManager.instance.SetPanelStateInst(gameObject.name, PanelState.Hide, true);
    }

    /// <summary>A battle needs a vehicle, and no search under way (the search is in the room).</summary>
    public void CheckBattleBtn()
    {
        battleBtn.interactable = GameMain.Instance.Player.Mechs.Count > 0 && !PhotonNetwork.inRoom;
    }

    public Button GetMenuBtn(LobbyPopup.Type type)
    {
        return menuBtns[(int)type];
    }

    public Button GetEquipBtn(LobbyPopup.Type type)
    {
        return equipBtns[(int)type];
    }

    /// <summary>
    /// Builds the vehicle of UIController.VehicleId (the player's first one when that is not owned) anew, with
    /// its fitted parts, under the lobby preview's root, and takes its snapshot.
    /// </summary>
    void ShowMech()
    {
        Dictionary<int, PlayerMech> mechs = GameMain.Instance.Player.Mechs;
        if (mechs.Count == 0)
            return;
        if (!mechs.ContainsKey(UIController.Instance.VehicleId))
            UIController.Instance.VehicleId = mechs.Keys.First();

        if (mechRoot == null)
            mechRoot = GameObject.FindWithTag(UIController.LobbyScreen.PreviewTag).transform.Find(UIController.LobbyScreen.MechRootPath);
        if (mechModel != null)
            Destroy(mechModel);

        PlayerMech mech = mechs[UIController.Instance.VehicleId];
        mechModel = Instantiate(VehiclePool.Instance.Pool[mech.Vehicle.Model], mechRoot);
        mechModel.SetActive(true);
        UIController.Instance.SetupMechAttachment(mech, mechModel.GetComponent<MechArmsSetup>());
        // The battle's mech selection shows it at its place among the player's mechs; the kept control runs it.
        MechSnapshotControl snapshots = MechSnapshotControl.Instance;
        snapshots.StartCoroutine(snapshots.TakeSnapshot(mechs.Keys.ToList().IndexOf(UIController.Instance.VehicleId), mechModel.transform));
    }
}
