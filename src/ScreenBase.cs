/*
 * Base screen that can always go back, with empty Open, Close and tutorial lookup to override.
 */
using UnityEngine;

public class ScreenBase : uGUIPanelBase
{
    public override bool CanActiveBack
    {
        get
        {
            return true;
        }
    }

    public virtual void Open(params object[] args) { }
    public virtual void Close() { }
	public virtual Transform HelpTutorialSearch(string keyword) { return null; }
}
