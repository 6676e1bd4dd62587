/*
 * Opens this news panel through the panel manager, which finds it by the object's name.
 */
using uGUIPanelManager;

public class NewsView : ModalBackEvent
{
    public void ShowNewsView()
    {
        uGUIManager.instance.SetPanelStateInst(gameObject.name, PanelState.Show, true);
    }
}
