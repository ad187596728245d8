using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI tween of scale and transparency: the object's local scale goes from fromScale to toScale
/// and every Image and Text under it from fromAlpha to toAlpha. The loading view keeps one disabled
/// and enables it to fade out before it is destroyed.
/// </summary>
public class MyTweenControl : UITweenBase
{
    public Vector3 fromScale = Vector3.one;
    public Vector3 toScale = Vector3.one;
    public float fromAlpha = 1f;
    public float toAlpha = 0f;

    private Graphic[] _graphics;

    protected override void Sample(float factor)
    {
        transform.localScale = Vector3.Lerp(fromScale, toScale, factor);
        if (null == _graphics)
        {
            _graphics = GetComponentsInChildren<Graphic>(true);
        }
        float alpha = Mathf.Lerp(fromAlpha, toAlpha, factor);
        foreach (var graphic in _graphics)
        {
            if (null == graphic)
            {
                continue;
            }
            Color color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }
    }
}
