/*
 * A header row for one enhancement group: Init sets its icon and label and makes it active again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftItemType : MonoBehaviour
{
    [SerializeField]
    private Image icon = null;
    [SerializeField]
    private Text nameText = null;

    public void Init(Sprite sprite, string name)
    {
        icon.sprite = sprite;
        nameText.text = name;
        gameObject.SetActive(true);
    }
}
