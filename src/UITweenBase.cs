using UnityEngine;

/// <summary>
/// Base of the small UI tweens. The game turns a tween on and off through enabled and puts it back
/// at its start with ResetPlayState; the engine stand-in draws nothing, so there is no state to
/// play here.
/// </summary>
public abstract class UITweenBase : MonoBehaviour
{
    public void ResetPlayState()
    {
    }
}
