using UnityEngine;
using UnityEngine.UI;

/// <summary>The energy the fitted guns use, with a mark when the guns are ready.</summary>
public class GunCapControl : MonoBehaviour
{
    [SerializeField] private Text energyText;
    [SerializeField] private GameObject readyMark;

    public void SetGunCapReady(int energy, bool ready)
    {
        energyText.text = energy.ToString();
        readyMark.SetActive(ready);
    }
}
