using UnityEngine;
using UnityEngine.UI;

/// <summary>The bar over the screens: the back button, which returns to the lobby, and the hangar's gun capacity.</summary>
public class TopBarController : MonoBehaviour
{
    public enum TopBarType
    {
        Default,
        Hangar
    }

    public GunCapControl GunCapControl;
    [SerializeField] private Button backBtn;

    void Start()
    {
        backBtn.onClick.AddListener(ClickBackButton);
    }

    public void SetTopBarType(TopBarType type)
    {
        GunCapControl.gameObject.SetActive(type == TopBarType.Hangar);
    }

    public Transform GetBackBtn()
    {
        return backBtn.transform;
    }

    public void ClickBackButton()
    {
        if (TutorialController.Instance != null)
            TutorialController.Instance.CallNext(backBtn.gameObject);

        UIController.Instance.OpenScreen(UIController.Instance.LobbyManager);
    }
}
