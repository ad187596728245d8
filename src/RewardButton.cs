/*
 * Grants a reward on click, either free while a counter of free uses lasts or after a rewarded ad
 * shown through AdTools. Each enabled instance joins a static list so WakeUp can re-show every
 * button. Update polls ad readiness periodically and greys the button out (gray material, disabled
 * tweens, stopped particles) when no ad is ready or a one-time reward is spent. Clicks only grant
 * rewards once CallBackReward is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.bases;

public class RewardButton : MonoBehaviour
{
    /// <summary>
    /// Free clicks that skip the ad; while above zero, ToggleButtonVisible leaves the button's look
    /// unchanged.
    /// </summary>
    public int PassAdTimes = 0;
    [SerializeField]
    private bool onlyOnce = false;
    [SerializeField]
    private Button _button = null;
    private Material _material = null;
    public Action CallBackReward = null;
    public Action OnPassAd;
    bool _hasGetBonusOnce = false;

    public Button Button
    {
        get
        {
            return _button;
        }
    }
    /// <summary>
    /// Shared by all instances: OnEnable adds each button once, OnDestroy removes it, and OnDisable
    /// does not, so disabled buttons still receive WakeUp.
    /// </summary>
    static List<RewardButton> _buttonsInScene = null;

    public static void WakeUp()
    {
        if (null == _buttonsInScene)
            return;
        foreach (var button in _buttonsInScene)
        {
            if (null == button)
                continue;

            button.ToggleButtonVisible(true);
        }
    }

    private void Awake()
    {
    }


    public static bool HasVisibleReward()
    {
        return AdTools.instance.IsRewardReady();
    }

    void Start()
    {
        // Copies the pooled material, so the Destroy in OnDestroy frees only this instance's copy.
        _material = new Material(PoolManager.instance.LoadMaterial("Gray"));
        ToggleButtonVisible(HasVisibleReward());
        _timer = 0;
    }

    void OnEnable()
    {
        if (null == _buttonsInScene)
            _buttonsInScene = new List<RewardButton>();
        if (null == _button)
            _button = GetComponent<Button>();
        if (null != _button)
        {
            // Clearing every listener first, including ones set elsewhere, keeps repeated enables
            // from stacking duplicate handlers.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(OnClickRewardButton);
        }
        if (!_buttonsInScene.Contains(this))
            _buttonsInScene.Add(this);
    }

    void OnDisable()
    {
        if (null != _button)
            _button.onClick.RemoveListener(OnClickRewardButton);
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        CancelInvoke();
        _buttonsInScene.Remove(this);
        if (null != _material)
            Destroy(_material);
    }

    public void OnClickRewardButton()
    {
        // With PassAdTimes 1 a click leaves 0 and rewards for free; the next click leaves -1 and
        // takes the ad path, and later clicks keep decrementing.
        PassAdTimes -= 1;
        if (PassAdTimes >= 0)
        {
            Debug.Log("RewardButton free ad");
            // Without CallBackReward, a free use is still consumed but the click falls through to
            // the ad path.
            if (null != CallBackReward)
            {
                CallBackReward();

                if (null != OnPassAd)
                    OnPassAd();

                _hasGetBonusOnce = true;
                return;
            }
        }

        ToggleButtonVisible(AdTools.instance.IsRewardReady());
        if (null == CallBackReward)
            return;

        if (onlyOnce && _hasGetBonusOnce)
            return;

        // The reward is granted only when AdTools invokes this delegate; a false return means no
        // ad was shown, so the button greys out.
        if (!AdTools.instance.ShowRewardAd(delegate ()
        {
            CallBackReward();
            ToggleButtonVisible(false);
            _hasGetBonusOnce = true;
        }))
        {
            ToggleButtonVisible(false);
        }
    }

    private bool RewardBtnCanStillUse
    {
        get
        {
            return !(onlyOnce && _hasGetBonusOnce);
        }
    }

    float _timer = 0;
    float _lastInvokeTime = 0;
    const float Delay = 1f;
    void Update()
    {
        // Adds fixedDeltaTime per frame rather than real elapsed time, so with a 0.02 step a check
        // happens about every 51 frames.
        _timer += Time.fixedDeltaTime;
        if (_timer > _lastInvokeTime + Delay)
        {
            _lastInvokeTime = _timer;
            ToggleButtonVisible(AdTools.instance.IsRewardReady());
        }
    }

    void ToggleButtonVisible(bool enable)
    {
        // A spent one-time button stays disabled even when an ad is ready.
        enable = enable && RewardBtnCanStillUse;
        if (this.PassAdTimes > 0)
        {
            return;
        }

        if (null != _button && null != _button.gameObject)
        {
            Button.enabled = enable;
            var images = Button.GetComponentsInChildren<Image>();
            foreach (var image in images)
            {
                // A null material returns the image to the default UI material.
                image.material = enable ? null : _material;
            }
            var tweeners = GetComponentsInChildren<UITweenBase>();
            foreach (var tween in tweeners)
            {
                if (null == tween)
                {
                    continue;
                }

                tween.enabled = enable;
                if(!enable)
                {
                    tween.ResetPlayState();
                }
            }
            var particle = GetComponentInChildren<ParticleSystem>();
            if (null != particle)
            {
                if (enable)
                {
                    particle.Play();
                }
                else
                {
                    particle.Stop();
                }
            }
        }
    }
}
