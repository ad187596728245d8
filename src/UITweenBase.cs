using UnityEngine;

/// <summary>
/// Base of the small UI tweens. While the component is enabled it plays from its start state to its
/// end state over duration seconds, after delay, once, looping or back and forth; disabling it
/// pauses it where it is, and ResetPlayState puts it back at the start. It runs on unscaled time
/// unless told otherwise, so it keeps playing while the game is paused.
/// </summary>
public abstract class UITweenBase : MonoBehaviour
{
    public enum PlayStyle
    {
        Once,
        Loop,
        PingPong
    }

    public PlayStyle style = PlayStyle.Once;
    public float duration = 1f;
    public float delay = 0f;
    public bool ignoreTimeScale = true;

    private float _time;

    protected virtual void Update()
    {
        _time += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float t = _time - delay;
        if (t < 0)
        {
            return;
        }
        float factor = duration > 0 ? t / duration : 1f;
        switch (style)
        {
            case PlayStyle.Once:
                factor = Mathf.Clamp01(factor);
                break;
            case PlayStyle.Loop:
                factor = factor - Mathf.Floor(factor);
                break;
            case PlayStyle.PingPong:
                // 0 to 1 on even runs and back to 0 on odd ones.
                factor = factor - 2f * Mathf.Floor(factor / 2f);
                if (factor > 1f)
                {
                    factor = 2f - factor;
                }
                break;
        }
        Sample(factor);
    }

    /// <summary>
    /// Back to the start: the clock and the delay begin again and the start state is shown.
    /// </summary>
    public void ResetPlayState()
    {
        _time = 0;
        Sample(0);
    }

    /// <summary>
    /// Shows the state at factor, 0 being the start and 1 the end.
    /// </summary>
    protected abstract void Sample(float factor);
}
