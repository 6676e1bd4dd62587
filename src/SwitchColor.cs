using UnityEngine;
using UnityEngine.UI;

/// <summary>Tints a graphic (a button's) with its on or off colour.</summary>
public class SwitchColor : MonoBehaviour
{
    [SerializeField] private Graphic target;
    [SerializeField] private Color onColor = Color.white;
    [SerializeField] private Color offColor = Color.gray;

    public void Switch(bool on)
    {
        target.color = on ? onColor : offColor;
    }

    public void SwitchOn()
    {
        Switch(true);
    }

    public void SwitchOff()
    {
        Switch(false);
    }
}
