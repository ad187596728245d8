/*
 * Button that plays a short press animation before its click goes through. A click starts a scale
 * tween chosen by style, further clicks are ignored until it ends, and then the normal Button
 * click runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TweenButton : Button
{
    public Sequence sequence;

    public TweenButtonStyle style;

    private bool isInClick;

    protected override void OnEnable()
    {
        // Clears the guard so a button disabled mid-animation accepts clicks again when
        // re-enabled.
        isInClick = false;
        base.OnEnable();
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isInClick)
        {
            return;
        }

        isInClick = true;

        TweenStart(() =>
        {
            isInClick = false;

            base.OnPointerClick(eventData);
        });
    }

    private void TweenStart(TweenCallback result)
    {
        switch (style)
        {
            case TweenButtonStyle.simpleStyle:
                SimpleStyle(this.transform, result);
                break;
        }
    }

    /// <summary>
    ///     普通缩放点击效果
    /// </summary>
    /// <param name="transform"> 动画对象 </param>
    /// <param name="action"> 动画完成回调 </param>
    /// <param name="ignoreTimescale">是否界面暂停</param>
    private void SimpleStyle(Transform transform, TweenCallback action, bool ignoreTimescale = true)
    {
        var scale = transform.localScale;
        transform.localScale = scale;

        // Dips to a fixed 0.9 scale, not one relative to the current scale, then returns to the
        // starting scale; 0.2 seconds in all.
        var size = new Vector3(0.9f, 0.9f, 0.9f);

        float timeBig = 0.1f;
        float timeSmall = 0.1f;
        sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(size, timeBig));
        sequence.Append(transform.DOScale(scale, timeSmall));
        sequence.SetLoops(1, LoopType.Yoyo);
        // Independent update ignores Time.timeScale, so the press still animates while the game is
        // paused.
        sequence.SetUpdate(ignoreTimescale);
        sequence.OnComplete(action);
    }
}
