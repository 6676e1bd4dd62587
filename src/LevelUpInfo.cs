/*
 * Fills in and shows a UI row with a property's icon, title, new value and increase, and hides the
 * row on Close. Init sets every part, while the other two setters rewrite only the two value texts
 * and leave the icon and title as they were.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpInfo : MonoBehaviour
{
    [SerializeField]
    Image propertyIcon;
    [SerializeField]
    Text titleText;
    [SerializeField]
    Text newValueText;
    [SerializeField]
    Text increaseValueText;

    /// <summary>
    /// Prefixes the increase with a plus sign, so an increase of 5 shows as "+5".
    /// </summary>
    private string increaseFormat = "+{0}";

    public void Init(Sprite icon, string title, float newValue, float increaseValue)
    {
        propertyIcon.sprite = icon;
        titleText.text = title;
        this.newValueText.text = newValue.ToString();
        this.increaseValueText.text = string.Format(this.increaseFormat, increaseValue.ToString());
        this.gameObject.SetActive(true);
    }

    public void InitIncreaseValue(float newValue, float increaseValue)
    {
        this.newValueText.text = newValue.ToString();
        this.increaseValueText.text = string.Format(this.increaseFormat, increaseValue.ToString());
        this.gameObject.SetActive(true);
    }
    
    public void InitValue(float oldValue, float newValue)
    {
        this.newValueText.text = newValue.ToString();
        // The increase text shows the old value here, with no plus prefix.
        this.increaseValueText.text = oldValue.ToString();
        this.gameObject.SetActive(true);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
