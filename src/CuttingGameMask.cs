/*
 * Shows a transition mask at a world position, choosing the enter or exit mask and a sprite picked
 * by the current target type. The _isShown flag lets Play run one animation at a time, and the
 * completion callback clears it. ToggleNodeVisible shows or hides a mask directly, but does
 * nothing while an animation is running.
 */
using System;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.model;
using UnityEngine;

public class CuttingGameMask : MonoBehaviour
{
    public Sprite[] MaskList;
    public GameObject ShowNode;
    public SpriteMask EnterMask;
    public SpriteMask ExitMask;

    private bool _isShown;

    /// <summary>
    /// 播放進入關卡動畫
    /// </summary>
    /// <param name="targetPos">特效口中心</param>
    /// <param name="froward">前後動畫</param>
    /// <param name="autoHide">播完動畫後是否需要隱藏，用來轉場</param>
    /// <param name="onComplete">隱藏之後的事件</param>
    public void Play(Vector3 targetPos, bool froward = true, bool autoHide = true, Action onComplete = null)
    {
        if (_isShown)
            return;
        _isShown = true;

        // Both masks are hidden first, so only the chosen one is active afterwards.
        HideMask();

        var targetMask = froward ? EnterMask : ExitMask;
        
        if (null == ShowNode || null == targetMask)
            return;

        var m = GetCurMask();
        if (null != m)
        {
            targetMask.sprite = m;
        }
        
        ShowNode.SetActive(true);
        targetMask.gameObject.SetActive(true);
        targetMask.transform.position = targetPos;

        // Setting the world position also sets z, so resetting local z to 0 keeps the mask on its
        // parent's plane.
        var lp = targetMask.transform.localPosition;
        lp.z = 0;
        targetMask.transform.localPosition = lp;

        var effect = targetMask.GetComponent<IEffectBase>();
        Action cb = () =>
        {
            
            if (autoHide)
            {
                ToggleNodeVisible(froward, false);
            }
            _isShown = false;
            onComplete?.Invoke();
        };
        
        effect.Play(true, cb);
    }

    private void HideMask()
    {
        EnterMask.gameObject.SetActive(false);
        ExitMask.gameObject.SetActive(false);
    }

    public void ToggleNodeVisible(bool froward, bool enbale)
    {
        if (_isShown)
            return;
        HideMask();
        
        var targetMask = froward ? EnterMask : ExitMask;

        if (null == ShowNode || null == targetMask)
            return;
        
        var m = GetCurMask();
        if (null != m)
        {
            targetMask.sprite = m;
        }
        
        // The chosen mask and the show node both take enbale, and the other mask stays hidden.
        targetMask.gameObject.SetActive(enbale);
        ShowNode.SetActive(enbale);
    }

    private Sprite GetCurMask()
    {
        int t = (int) Model<CuttingGameData>.Instance.GetTargetType;
        // The target type is used as an index into MaskList. Out of range gives null, and the mask
        // keeps its current sprite.
        if (t < 0 || t >= MaskList.Length)
            return null;
        return MaskList[t];
    }
}
