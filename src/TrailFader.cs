using System.Collections;
using UnityEngine;

/// <summary>A bullet's trail: AlphaFade fades it out over fadeTime; it is whole again when the bullet is spawned.</summary>
public class TrailFader : MonoBehaviour
{
    [SerializeField]
    private Renderer trail;
    [SerializeField]
    private float fadeTime = 0.2f;
    private Color color;

    private void Awake()
    {
        color = trail.material.color;
    }

    private void OnEnable()
    {
        trail.material.color = color;
    }

    public void AlphaFade()
    {
        StartCoroutine(Fade());
    }

    private IEnumerator Fade()
    {
        Color faded = color;
        for (float time = 0; time < fadeTime; time += Time.deltaTime)
        {
            faded.a = color.a * (1 - time / fadeTime);
            trail.material.color = faded;
            yield return null;
        }
        faded.a = 0;
        trail.material.color = faded;
    }
}
