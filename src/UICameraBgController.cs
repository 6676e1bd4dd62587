using UnityEngine;

/// <summary>The 3D backdrop behind the UI screens: one background per UICameraBgType, at most one shown.</summary>
public class UICameraBgController : MonoBehaviour
{
    public static UICameraBgController Instance;

    /// <summary>Indexed by UICameraBgType.</summary>
    [SerializeField] private GameObject[] backgrounds;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void EnableBackground(UICameraBgType type)
    {
        Show((int)type);
    }

    public void Close()
    {
        Show(-1);
    }

    void Show(int index)
    {
        for (int i = 0; i < backgrounds.Length; i++)
            backgrounds[i].SetActive(i == index);
    }
}
