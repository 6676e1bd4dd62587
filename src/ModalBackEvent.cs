using UnityEngine;
using uGUIPanelManager;

/// <summary>
/// A modal panel (its object's name is its managed panel's name). The back key hides it; modals with a
/// close button invoke that instead.
/// </summary>
public class ModalBackEvent : MonoBehaviour
{
    public virtual void BackEvent()
    {
        uGUIManager.instance.SetPanelStateInst(gameObject.name, PanelState.Hide, true);
    }
}
