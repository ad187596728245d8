/*
 * Punches a text's scale and recolours it: ShowSlice uses the number text in black, and
 * ShowNoSlice uses the max text in red. A new punch starts only when the previous one has stopped
 * playing. ShowNoSlice also turns the number red and counts its successful calls. Once args are
 * given and that count reaches CallAfterClickNoSlice, args.Call runs, and on every later
 * successful call too, since the count is never reset here.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NoSliceEffectArgs
{
    public int CallAfterClickNoSlice;
    public Action Call;
    public NoSliceEffectArgs(int callAfterClickNoSlice, Action call)
    {
        this.CallAfterClickNoSlice = callAfterClickNoSlice;
        this.Call = call;
    }
}
public class NoSliceEffect : MonoBehaviour
{
    public Text SliceMaxText;
    public Text SliceNumberText;

    private int _clickAfterNoSlick = 0;
    private Tweener _textTween;
    public void ShowSlice()
    {
        if (!this.PlayTween(this.SliceNumberText, Color.black))
        {
            return;
        }
    }
    public void ShowNoSlice(NoSliceEffectArgs args=null)
    {
        if (!this.PlayTween(this.SliceMaxText, Color.red))
        {
            return;
        }
        this.SliceNumberText.color = Color.red;
        
        this._clickAfterNoSlick++;
        if (args != null)
        {
            if (this._clickAfterNoSlick >= args.CallAfterClickNoSlice)
            {
                args.Call?.Invoke();
            }
        }
    }

    private bool PlayTween(Text text, Color color)
    {
        if (null == text)
        {
            return false;
        }

        if (null != this._textTween)
        {
            if (this._textTween.IsPlaying())
            {
                return false;
            }
        }
        // Punches the scale by 1.03 per axis over 0.2s with 2 vibrations; calls to either Show
        // method made while it plays are dropped.
        this._textTween = text.transform.DOPunchScale(Vector3.one * 1.03f, 0.2f,2);
        text.color = color;

        return true;
    }
}
