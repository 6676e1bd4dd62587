/*
 * Runs the vehicle storage screen, which is made of a list panel and a detail panel. Open passes a
 * battle index to the detail view and asks the panel manager to show both panels. The list is
 * filled only after each panel reports entering its first state, tracked by two flags that are
 * reset on every open. Close hides the vehicle preview and background camera, empties the list,
 * hides both panels and closes the resource modal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using uGUIPanelManager;

public class VehicleStorage : ScreenBase {
    public enum VehicleListType {
        Shop,
        Storage
    }

    [SerializeField] private VehicleStorageDetail storageDetail = default;
    public VehicleStorageList StorageList;

    private uGUIPanelManager.uGUIManagedPanel listUguiPanel;
    private uGUIPanelManager.uGUIManagedPanel detailUguiPanel;
    private Transform vehicleModelRoot;

    private bool isCheckedLeft;
    private bool isCheckedRight;

    void Start() {
        this.listUguiPanel = this.StorageList.GetComponent
            <uGUIPanelManager.uGUIManagedPanel>();
        this.detailUguiPanel = this.storageDetail.GetComponent
            <uGUIPanelManager.uGUIManagedPanel>();
            
        // These subscriptions are what let the list fill once both panels have been shown.
        this.listUguiPanel.stateTransform[0].callAfterEnterState
            .AddListener(this.CheckLeftState);
        this.detailUguiPanel.stateTransform[0].callAfterEnterState
            .AddListener(this.CheckRightState);
    }

    public override void Open(params object[] objs) {
        // Expects the first argument to be a boxed int battle index; any other type fails the
        // cast.
        this.ShowVehicleStorage((int)objs[0]);
    }

    public override void Close() {
        this.HideVehicle();
        this.StorageList.Clear();
        uGUIManager.instance.SetPanelStateInst(
            this.listUguiPanel.name,
            uGUIPanelManager.PanelState.Hide,
            true, false, true);
        uGUIManager.instance.SetPanelStateInst(
            this.detailUguiPanel.name,
            uGUIPanelManager.PanelState.Hide,
            true, false, true);
        this.storageDetail.ResourceModalView.Close();
    }

    void ShowVehicleStorage(int battleIndex) {
        // Both flags are cleared so that the list waits for both panels again on this open.
        this.isCheckedLeft = false;
        this.isCheckedRight = false;
        this.storageDetail.SetBattleIndex(battleIndex);
        uGUIManager.instance.SetPanelStateInst(
            this.listUguiPanel.name, 
            uGUIPanelManager.PanelState.Show, 
            true, false, false);
        uGUIManager.instance.SetPanelStateInst(
            this.detailUguiPanel.name, 
            uGUIPanelManager.PanelState.Show, 
            true, false, false);
    }

    public override Transform HelpTutorialSearch(string keyword) {
        // Only the exact keyword BuySelect:10 is handled, which points the tutorial at the card
        // with index 10. If that card is missing the tutorial is closed, and then, as for any
        // other keyword, a warning is logged and null is returned.
        if (keyword == "BuySelect:10") {
            var keys = keyword.Split(new char[] {':'});
            int cardIndex = 0;
            if (int.TryParse(keys[1], out cardIndex)) {
                var itemCard = this.StorageList.GetItemCard(cardIndex);
                if (itemCard != null) {
                    return itemCard.transform;
                }
                else {
                    TutorialController.Instance.Close();
                }
            }
        }

        Debug.LogWarning("Invalid Keyword: " + keyword);
        return null;
    }

    protected override void ScreenBackProcess() {
        UIController.Instance.TopBarController.ClickBackButton();
    }

    void CheckLeftState() {
        this.isCheckedLeft = true;
        this.UGUICallAfterShowState();
    }

    void CheckRightState() {
        this.isCheckedRight = true;
        this.UGUICallAfterShowState();
    }

    void UGUICallAfterShowState() {
        // Whichever panel finishes second triggers the fill, and CheckTutorial is handed to the
        // list's Init as a callback.
        if (this.isCheckedLeft && this.isCheckedRight) {
            this.StorageList.Init(VehicleListType.Storage, this.CheckTutorial);
        }
    }

    void CheckTutorial() {
        UIController.Instance.CallTutorialTrigger(false);
    }

    void HideVehicle() {
        // The preview root is looked up once by tag and child name, then cached for later closes.
        if (this.vehicleModelRoot == null) {
            this.vehicleModelRoot = GameObject
                .FindGameObjectWithTag("VehicleStoragePreview")
                .transform.Find("MechRoot");
        }

        this.vehicleModelRoot.gameObject.SetActive(false);
        UICameraBgController.Instance.Close();
    }
}
