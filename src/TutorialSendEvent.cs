using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>Marks a control with a tutorial keyword; a press is tracked while a tutorial runs.</summary>
public class TutorialSendEvent : MonoBehaviour, IPointerClickHandler
{
    private string keyword;

    public void Init(string keyword)
    {
        this.keyword = keyword;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (TutorialController.Instance != null)
            TutorialController.Instance.SendTrackEvent(keyword);
    }
}
