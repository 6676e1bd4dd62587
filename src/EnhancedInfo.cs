/*
 * Displays one boosted stat as an icon and a signed value, either fixed at the centre or as part
 * of a rotating column. In column mode each row tweens up 64 units; OnFinishedCB then moves it to
 * the next slot, wrapping from the top back to the last one, and replays the tween.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EnhancedInfo : MonoBehaviour {
    [SerializeField] private TweenPos tweenPos;
    [SerializeField] private Image icon;
    [SerializeField] private Text valueText;

    /// <summary>
    /// Positive values get a plus sign; zero or negative values, such as a reduced reload, print as
    /// they are.
    /// </summary>
    private string strFormat = "+{0}";
    private int curIndex;
    private int maxIndex;

    private void Start() {
        tweenPos.OnFinished.AddListener(OnFinishedCB);
    }

    public void SetupSingleInfo(string type, float value) {
        // Single mode disables the tween, so the row stays at the centre.
        tweenPos.enabled = false;
        icon.sprite      = UIController.Instance.GetAttachmentPropertyIcon(type.ToLower());

        if (value > 0) {
            valueText.text = string.Format(strFormat, value.ToString());
        } else {
            valueText.text = value.ToString();
        }

        transform.localPosition = Vector3.zero;
        this.gameObject.SetActive(true);
    }

    public void SetupMostInfo(string type, float value, int index, int maxIndex) {
        tweenPos.enabled = true;
        icon.sprite      = UIController.Instance.GetAttachmentPropertyIcon(type.ToLower());

        if (value > 0) {
            valueText.text = string.Format(strFormat, value.ToString());
        } else {
            valueText.text = value.ToString();
        }

        curIndex      = index;
        this.maxIndex = maxIndex;
        SetFromTo();

        this.gameObject.SetActive(true);
    }

    private void SetFromTo() {
        // Rows slide from their slot to the slot above. With three rows, row 0 moves from 0 to 64,
        // then wraps to slot 2 and moves from -128 to -64.
        var from = new Vector3(0, curIndex * -64f);
        tweenPos.from = from;
        tweenPos.to   = new Vector3(0, (curIndex - 1) * -64f);
        tweenPos.ResetToBeginning();
        transform.localPosition = from;
    }

    private void OnFinishedCB() {
        curIndex--;

        if (curIndex < 0) curIndex = maxIndex;

        SetFromTo();
        tweenPos.PlayForward();
    }
}
