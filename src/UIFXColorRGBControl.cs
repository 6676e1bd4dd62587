using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A shine on a graphic: Play runs its colour through red, green and blue, then back to what it was.</summary>
public class UIFXColorRGBControl : MonoBehaviour
{
    [SerializeField] private float stepTime = 0.1f;

    private Coroutine shine;

    public void Play()
    {
        if (shine == null)
            shine = StartCoroutine(Shine(GetComponent<Graphic>()));
    }

    IEnumerator Shine(Graphic graphic)
    {
        Color color = graphic.color;
        foreach (Color c in new[] { Color.red, Color.green, Color.blue })
        {
            graphic.color = c;
            yield return new WaitForSeconds(stepTime);
        }
        graphic.color = color;
        shine = null;
    }
}
