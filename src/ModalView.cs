/*
 * ShowModal stores the message and the callback, then asks the panel manager to show this panel by
 * its GameObject's name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using uGUIPanelManager;

/// <summary>A message box; its confirm button hides it, then runs the given action.</summary>
public class ModalView : ModalBackEvent
{
    [SerializeField] private Text messageText;
    [SerializeField] private Button confirmBtn;

    private Action onConfirm;

    void Start()
    {
        confirmBtn.onClick.AddListener(Confirm);
    }

    public void ShowModal(string message, Action onConfirm)
    {
        messageText.text = message;
        this.onConfirm = onConfirm;
        uGUIManager.instance.SetPanelStateInst(gameObject.name, PanelState.Show, true);
    }

    private void Confirm()
    {
        uGUIManager.instance.SetPanelStateInst(gameObject.name, PanelState.Hide, true);
        // The callback is cleared before it runs, so a second click does not run it again, and a
        // ShowModal made inside the callback keeps its new callback.
        Action action = onConfirm;
        onConfirm = null;
        action?.Invoke();
    }
}
