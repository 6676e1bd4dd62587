using UnityEngine;
using UnityEngine.UI;

public class ItemDetailLevelPR : MonoBehaviour
{
    [SerializeField] private Text   prText             = null;  //Power Rating Text
    [SerializeField] private Image  attachmentIcon     = null;  //Attachment Icon
    [SerializeField] private Image  gridStyleIcon      = null;  //The icon in the shape of the occupied grid.
    [SerializeField] private Text   attachmentTypeText = null;  //Attachment Type Text
    [SerializeField] private Text   fireTypeText       = null;  //Fire Type Text

    /// <summary>
    /// Fills the power rating, both icons, the item type and the fire type; nothing is cached
    /// between calls.
    /// </summary>
    public void SetLevelPR(string attachmentType, Sprite icon, Sprite gridIcon, int pr, string fireType)
    {
        prText.text = pr.ToString();
        // The fire type text's parent is hidden only when the string is exactly empty; a null
        // value still shows it.
        fireTypeText.transform.parent.gameObject.SetActive(fireType != string.Empty);
        fireTypeText.text     = fireType; 
        attachmentIcon.sprite = icon;
        gridStyleIcon.sprite  = gridIcon;
        attachmentTypeText.text = attachmentType.ToUpper();    
    }
}
