/*
 * A tutorial step fixed to one button, whose name becomes its keyword, instead of a control the
 * open screen looks up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TurboSquad
{
    /// <summary>A step whose control is a given button.</summary>
    public class TutorialButton : TutorialStepBase
    {
        readonly Button button;

        public TutorialButton(Button button) : base(button.name)
        {
            this.button = button;
        }

        /// <summary>
        /// Skips the open-screen lookup of the base step, so the target never depends on which
        /// screen is current.
        /// </summary>
        public override Transform GetTarget()
        {
            return button.transform;
        }
    }
}
