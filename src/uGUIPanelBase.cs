using UnityEngine;

/// <summary>
/// A panel that takes the back key: the shown modal on top closes first; otherwise the panel goes back,
/// when it allows that.
/// </summary>
public class uGUIPanelBase : MonoBehaviour
{
    public virtual bool CanActiveBack
    {
        get
        {
            return false;
        }
    }

    public void BackEventProcess()
    {
        if (!CanActiveBack || UIController.Instance.CheckModalBackEvent())
            return;

        ScreenBackProcess();
    }

    protected virtual void ScreenBackProcess() { }
}
