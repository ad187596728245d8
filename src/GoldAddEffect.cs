/*
 * Plays a coin-fly animation and counts up a gold text. ShowEffect spawns nine coin images near
 * from; each scales in, flies to to and shrinks away, and the first one to finish starts a
 * one-second tween of the text from the old gold value to the new one. Targets and icon come from
 * InitDefault, which loads the coin sprite from PoolManager, aims at the scene's GoldBtn and
 * starts from this object. IsReady retries that setup until from, to and goldIcon are all set.
 * When the count ends, it runs the caller's callback and refreshes every GoldBtn.
 */
using System;
using System.Globalization;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GoldAddEffect : MonoBehaviour {

    public Transform from;

    public Transform to;

    public Sprite goldIcon;

    private Text _contentText;

    private float _fromValue;

    private float _toValue;

    private bool _isReady;

    private Action _callBack;

    /// <summary>
    /// Guards OnFinish so only the first of the nine coins starts the count; each ShowEffect resets
    /// it.
    /// </summary>
    private bool shownText = false;

    public Transform EffectParent;

    public bool IsReady()
    {
        if (!_isReady)
        {
            InitDefault();
        }

        if (null != from && null != to && null != goldIcon)
        {
            _isReady = true;
        }
        else
        {
            _isReady = false;
        }

        return _isReady;
    }

    private void Awake()
    {
        InitDefault();
    }

    private void InitDefault()
    {
        if (!PoolManager.IsReady)
        {
            return;
        }
        // This replaces any icon assigned earlier, whenever PoolManager is ready.
        goldIcon = PoolManager.instance.LoadSprite("views/home", "ui-btn-coin@2x");
        if (null == goldIcon)
        {
            DebugTools.LogError("[金币特效] 没有找到金币图标");
        }
        if (null == to)
        {
            var goldBtn = FindObjectOfType<GoldBtn>();
            if (null != goldBtn)
            {
                to = goldBtn.transform;
            }
        }

        if (null == from)
        {
            from = transform;
        }
    }

    public void Init(Transform from, Transform to, Sprite goldIcon)
    {
        this.from = from;
        this.to = to;
        this.goldIcon = goldIcon;
    }

    private void SetTween(GameObject go)
    {
        var sq = DOTween.Sequence();
        var defaultScale = go.transform.localScale;
        go.transform.localScale = Vector3.zero;
        // Scale in from zero to the scale set in CreateGoldEffect, wait 0.3s, fly to the target,
        // then shrink; about 1.8 seconds per coin.
        sq.Append(go.transform.DOScale(defaultScale, 0.5f).SetEase(Ease.OutBack));
        sq.Append(go.transform.DOMove(to.position, 0.5f).SetEase(Ease.InOutSine).SetDelay(0.3f));
        sq.Append(go.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack));
        sq.OnComplete(() =>
        {
            Destroy(go);
            OnFinish();
        });
    }

    public void ShowEffect(float fromValue, float toValue, Text textContent = null, Action callBack = null)
    {
        if (!IsReady()) return;
        shownText = false;
        _callBack = callBack;
        _contentText = textContent;
        _fromValue = fromValue;
        _toValue = toValue;
        // Without a given text, the GoldBtn counter is used; if no GoldBtn exists, no coins are
        // spawned.
        if (null == _contentText)
        {
            var btn = FindObjectOfType<GoldBtn>();
            if (null == btn)
            {
                return;
            }
            _contentText = btn.textCompoent;
        }

        for (int i = 0, len = 9; i < len; ++i)
        {
            var offsetFactor = 0.5f;
            // Each coin lands within 0.5 units of from on x and y and is drawn at half scale.
            CreateGoldEffect(new Vector3(UnityEngine.Random.Range(-offsetFactor, offsetFactor),
                UnityEngine.Random.Range(-offsetFactor, offsetFactor)), offsetFactor);
        }
    }

    private void CreateGoldEffect(Vector3 offset, float scaleFactor)
    {
        var go = new GameObject("Effect");
        go.AddComponent<RectTransform>().gameObject.AddComponent<Image>().sprite = goldIcon;
        var parent = EffectParent;
        if (null == parent)
        {
            var _goldBtn = GoldBtn.GetInstanceInScene();
            if (null != _goldBtn)
            {
                parent = _goldBtn.transform;
            }
        }
        go.transform.SetParent(parent);

        go.transform.position = from.position + offset;
        go.transform.localScale = new Vector3(scaleFactor, scaleFactor);

        SetTween(go);
        // Its own Canvas with overrideSorting lets LayerManager draw the coin in the UIFront group
        // above other UI.
        go.AddComponent<Canvas>().overrideSorting = true;
        Model<LayerManager>.Instance.SetLayer(go.GetComponent<Canvas>(), LayerGroup.UIFront, true);
    }

    private void OnFinish()
    {
        //wait for anmition completed
        if (shownText) return;
        shownText = true;
        // The count starts from the old value and shows whole numbers, for example 250 rising to
        // 450 over one second.
        _contentText.text = _fromValue.ToString(CultureInfo.InvariantCulture);
        var cur = _fromValue;
        DOTween.To(() => cur, (x) =>
        {
            cur = x;
            _contentText.text = cur.ToString("F0");
        }, _toValue, 1f).OnComplete(() =>
        {
            if (null != _callBack)
            {
                _callBack();
            }

            // The final refresh sets every counter to the stored gold, replacing the tweened text.
            GoldBtn.UpdateTexts();
        });
    }
}
