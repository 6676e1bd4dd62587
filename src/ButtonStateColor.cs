/*
 * Switches a Unity Button's state tints between an active and an inactive set of inspector-chosen
 * colors. Each call fills a cached ColorBlock from the set that the flag selects and assigns it to
 * the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonStateColor : MonoBehaviour {

	[SerializeField]
	private Color activeNormalColor = Color.white;
	[SerializeField]
	private Color activeHighlightedColor = Color.white;
	[SerializeField]
	private Color activePressedColor = Color.white;
	[SerializeField]
	private Color activeDisableColor = Color.white;

	[SerializeField]
	private Color inactiveNormalColor = Color.white;
	[SerializeField]
	private Color inactiveHighlightedColor = Color.white;
	[SerializeField]
	private Color inactivePressedColor = Color.white;
	[SerializeField]
	private Color inactiveDisableColor = Color.white;

	/// <summary>
	/// Fetched lazily on the first call, so the method works without any earlier lifecycle setup.
	/// </summary>
	private Button button;
	private ColorBlock colorBlock;

	public void SetButtonColor(bool isActive) {
		if (button == null) {
            button = GetComponent<Button>();
		}

        colorBlock.normalColor = isActive ? activeNormalColor : inactiveNormalColor;
        colorBlock.highlightedColor = isActive ? activeHighlightedColor : inactiveHighlightedColor;
        colorBlock.pressedColor = isActive ? activePressedColor : inactivePressedColor;
        colorBlock.disabledColor = isActive ? activeDisableColor : inactiveDisableColor;

        // A multiplier of 1 applies the chosen colors unscaled, and the button fades between tints
        // over 0.1 seconds.
        colorBlock.colorMultiplier = 1;
        colorBlock.fadeDuration = 0.1f;

        // ColorBlock is a struct, so the button gets a copy, and later edits to the field need
        // another assignment.
        button.colors = colorBlock;
    }
}
