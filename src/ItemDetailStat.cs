using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stat row: the title, the value with its unit, the bonus from enhancements ("+n", hidden when zero) and
/// the capped mark. Every setter shows the row.
/// </summary>
public class ItemDetailStat : MonoBehaviour
{
    [SerializeField] private Text titleText;
    [SerializeField] private Text valueText;
    [SerializeField] private Text enhanceText;
    [SerializeField] private GameObject cappedMark;
    [SerializeField] private Button questBtn;

    private string questMsg;

    void Awake()
    {
        questBtn.onClick.AddListener(() => UIController.Instance.FadeOutModal.ShowWarningMsg(questMsg));
    }

    public void SetIntStat(string title, int value, float enhanceValue = 0, bool isCapped = false)
    {
        SetStat(title, value.ToString(), enhanceValue, isCapped);
    }

    public void SetIntStat(string title, int value, string unit, float enhanceValue = 0, bool isCapped = false)
    {
        SetStat(title, value + unit, enhanceValue, isCapped);
    }

    public void SetFloatStat(string title, float value, float enhanceValue = 0, bool isCapped = false)
    {
        SetStat(title, value.ToString(), enhanceValue, isCapped);
    }

    public void SetFloatStat(string title, float value, string unit, float enhanceValue = 0, bool isCapped = false)
    {
        SetStat(title, value + unit, enhanceValue, isCapped);
    }

    /// <summary>Shows the row's help button, which tells msg.</summary>
    public void SetupQuestBtn(string msg)
    {
        questMsg = msg;
        questBtn.gameObject.SetActive(true);
    }

    void SetStat(string title, string value, float enhanceValue, bool isCapped)
    {
        titleText.text = title;
        valueText.text = value;
        enhanceText.text = enhanceValue != 0 ? string.Format("+{0}", enhanceValue) : string.Empty;
        cappedMark.SetActive(isCapped);
        gameObject.SetActive(true);
    }
}
