// Stand-in for the UI tween kit's TweenPos and TweenScale: move or scale an object from one value to another.
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A tween plays while it is enabled: over duration (unscaled) seconds it goes from `from` to `to`, then it disables
/// itself and invokes OnFinished once; Play or PlayForward enable it again.
/// </summary>
public abstract class TweenBase : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;
    public UnityEvent OnFinished = new UnityEvent();

    float elapsed;

    protected abstract void Apply(Vector3 value);

    public void ResetToBeginning()
    {
        elapsed = 0f;
        Apply(from);
    }

    public void Play() => PlayForward();

    /// <summary>Plays on from where it is; a finished tween starts again from the beginning.</summary>
    public void PlayForward()
    {
        if (elapsed >= duration) elapsed = 0f;
        enabled = true;
    }

    void Update()
    {
        elapsed += Time.unscaledDeltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        Apply(Vector3.Lerp(from, to, t));
        if (t < 1f) return;
        enabled = false;
        OnFinished.Invoke();
    }
}

public class TweenPos : TweenBase
{
    protected override void Apply(Vector3 value) => transform.localPosition = value;
}

public class TweenScale : TweenBase
{
    public TweenScale()
    {
        from = to = Vector3.one;
    }

    protected override void Apply(Vector3 value) => transform.localScale = value;
}
