// Stand-in for the maker's ad SDK controller: ads load and show at once; READY, SHOWN, REWARDED and CLOSED
// reach OnAdMessageEvent on the frame loop (UnityEngine.Engine.Tick). Loads, shows and banner calls are logged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AdController : MonoBehaviour
{
    public class MessageCallBackEventArgs : EventArgs
    {
        public AdMessage message;

        public MessageCallBackEventArgs(AdMessage message)
        {
            this.message = message;
        }
    }

    public class AdInteractionEventArgs : EventArgs
    {
    }

    public event EventHandler<MessageCallBackEventArgs> OnAdMessageEvent;

    private readonly HashSet<string> m_readyInterstitials = new HashSet<string>();
    private readonly HashSet<string> m_readyRewarded = new HashSet<string>();
    private readonly Dictionary<string, AdUnit> m_madeUnits = new Dictionary<string, AdUnit>();
    private readonly List<AdMessage> m_pending = new List<AdMessage>();
    private bool m_tickHooked;

    public bool IsAdControllerReady()
    {
        return true;
    }

    public bool IsInitSuccessfull()
    {
        return true;
    }

    public void LoadInterstitial(string adName)
    {
        m_readyInterstitials.Add(adName);
        Debug.Log("[Ads] interstitial " + adName + " loaded");
        Post(AdAction.READY, FindUnit(adName, AdType.INTERSTITIAL));
    }

    public void LoadRewardedVideo(string adName)
    {
        m_readyRewarded.Add(adName);
        Debug.Log("[Ads] rewarded video " + adName + " loaded");
        Post(AdAction.READY, FindUnit(adName, AdType.REWARDVIDEO));
    }

    public bool IsInterstitialReady(string adName)
    {
        return m_readyInterstitials.Contains(adName);
    }

    public bool IsRewardedVideoReady(string adName)
    {
        return m_readyRewarded.Contains(adName);
    }

    public void ShowInterstitial(string adName)
    {
        Show(adName, AdType.INTERSTITIAL, "interstitial ", m_readyInterstitials);
    }

    public void ShowRewardedVideo(string adName)
    {
        Show(adName, AdType.REWARDVIDEO, "rewarded video ", m_readyRewarded);
    }

    /// <summary>
    /// A loaded ad is shown and closed, a rewarded video rewarding in between; one not loaded errs.
    /// </summary>
    private void Show(string adName, AdType type, string kind, HashSet<string> ready)
    {
        AdUnit unit = FindUnit(adName, type);
        if (!ready.Remove(adName))
        {
            Debug.Log("[Ads] " + kind + adName + " not loaded");
            Post(AdAction.ERROR, unit, 1, "not loaded");
            return;
        }
        Debug.Log("[Ads] " + kind + adName + " shown");
        Post(AdAction.SHOWN, unit);
        if (type == AdType.REWARDVIDEO)
        {
            Post(AdAction.REWARDED, unit);
        }
        Post(AdAction.CLOSED, unit);
    }

    public void ShowBanner(string adName)
    {
        Debug.Log("[Ads] banner " + adName + " shown");
    }

    public void RemoveBanner(string adName)
    {
        Debug.Log("[Ads] banner " + adName + " removed");
    }

    /// <summary>
    /// The unit of that name and type in the loaded ad config, so messages carry the config's own
    /// objects; a unit of its own (kept for later calls) when the config has none.
    /// </summary>
    private AdUnit FindUnit(string adName, AdType type)
    {
        var config = com.privacy.sdk.Configs.adConfig;
        if (config != null && config.ads != null)
        {
            foreach (var network in config.ads)
            {
                if (network == null || network.units == null)
                {
                    continue;
                }
                AdUnit found = network.units.FirstOrDefault(u => u != null && u.name == adName && u.AdType == type);
                if (found != null)
                {
                    return found;
                }
            }
        }
        string key = type + "/" + adName;
        AdUnit unit;
        if (!m_madeUnits.TryGetValue(key, out unit))
        {
            unit = new AdUnit();
            unit.name = adName;
            unit.AdType = type;
            m_madeUnits[key] = unit;
        }
        return unit;
    }

    private void Post(AdAction action, AdUnit unit, int errorCode = 0, string errorMessage = "")
    {
        m_pending.Add(new AdMessage(action, unit, errorCode, errorMessage));
        if (!m_tickHooked)
        {
            m_tickHooked = true;
            Engine.Tick += Deliver;
        }
    }

    private void Deliver()
    {
        Engine.Tick -= Deliver;
        m_tickHooked = false;
        var messages = m_pending.ToList();
        m_pending.Clear();
        if (this == null)
        {
            return;
        }
        foreach (var message in messages)
        {
            var handler = OnAdMessageEvent;
            if (handler != null)
            {
                handler(this, new MessageCallBackEventArgs(message));
            }
        }
    }

    void OnDestroy()
    {
        if (m_tickHooked)
        {
            Engine.Tick -= Deliver;
            m_tickHooked = false;
        }
        m_pending.Clear();
    }
}
