using UnityEngine;

namespace TurboSquad
{
    /// <summary>A tutorial step: the control to press, named by a keyword that the open screen resolves.</summary>
    public class TutorialStepBase
    {
        public readonly string Keyword;

        public TutorialStepBase(string keyword)
        {
            Keyword = keyword;
        }

        /// <summary>The control, or null when the open screen has none for the keyword.</summary>
        public virtual Transform GetTarget()
        {
            GameObject screen = UIController.Instance.GetCurrentScreenObj();
            return screen == null ? null : screen.GetComponent<ScreenBase>().HelpTutorialSearch(Keyword);
        }
    }
}
