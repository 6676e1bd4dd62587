using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>The lobby's music (an object that plays while active) and the button click sound.</summary>
public class AudioControl : MonoBehaviour
{
    [SerializeField] private GameObject hangarBGM;
    [SerializeField] private string clickSound = "Click";

    public void EnableHangarBGM(bool enable)
    {
        hangarBGM.SetActive(enable);
    }

    public void ClickBtnAudio()
    {
        MasterAudio.PlaySound3DAtVector3AndForget(clickSound, transform.position);
    }
}
