/*
 * Pulls remote config values from the Firebase wrapper into Configs.instance and handles app
 * launches that come from push notifications. Init takes the controller and starts SyncFireBase.
 * That coroutine polls until remote config is initialised, waits for Configs to be ready,
 * overwrites individual ad and game settings through typed helpers, reports the variant version to
 * statistics, and finally saves the merged settings so the next launch loads them locally. The
 * int, float and bool helpers leave their target unchanged when a key is empty or unparsable.
 * TryGetRemoteCoinBonus runs after sync and from OnFocus, logging a push-open event and queuing a
 * coin reward when the launch payload carries a from field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.puzzle.minigame.bases ;
using ConfigSettings;
using com.puzzle.minigame.manager ;
using com.puzzle.minigame.tools ;
using com.puzzle.minigame.views ;

public class FireBaseSync : MonoBehaviour
{
    public FireBaseController FBController { get; private set; }
    public void Init()
    {
        // Without a controller, no sync runs and every setting keeps its local value.
        FBController = FireBaseController.GetInstance();
        if (FBController != null)
        {
            StartCoroutine(SyncFireBase());
        }
        else
        {
            Debug.LogError("Fire Base Not Ready Now");
        }
    }

    IEnumerator SyncFireBase()
    {
        // The wait between checks grows by 0.1 s each round: 0.5 s, 0.6 s, 0.7 s, and so on. After
        // three failed checks, about 1.8 s have passed.
        float checkDelay = 0.5f;
        while (!FBController.IsRemoteConfigInitSuccessful())
        {
            yield return new WaitForSeconds(checkDelay);
            checkDelay += 0.1f;
        }
        // Remote values must be written after InitByLocal; otherwise the PlayerPrefs copy would
        // overwrite them.
        yield return new WaitUntil(()=>Configs.instance.isReady);
        // Passing the fields by ref lets each helper write straight into the live settings objects
        // held by Configs.instance.
        GetRemoteInt("InterCD", ref Configs.instance.adSetting.InterstitialShowTimeLimit);
        GetRemoteInt("InterWinCount0"  , ref Configs.instance.adSetting.Victory_ShowInter_Stage_0_10);
        GetRemoteInt("InterFailCount0" , ref Configs.instance.adSetting.Fail_ShowInter_Stage_0_10);
        GetRemoteInt("InterWinCount1" , ref Configs.instance.adSetting.Victory_ShowInter_Stage_10_20);
        GetRemoteInt("InterFailCount1", ref Configs.instance.adSetting.Fail_ShowInter_Stage_10_20);
        GetRemoteInt("InterWinCount2" , ref Configs.instance.adSetting.Victory_ShowInter_Stage_20_Infinity);
        GetRemoteInt("InterFailCount2", ref Configs.instance.adSetting.Fail_ShowInter_Stage_20_Infinity);
        GetRemoteInt("RVProtection", ref Configs.instance.adSetting.ShowInterAfterReward);
        GetRemoteInt("FreeHint" , ref Configs.instance.gameSetting.FreeHintLevel);

        GetRemoteInt("BannerStart", ref Configs.instance.adSetting.ShowBannerAfterLevel);
        GetRemoteInt("InterStart", ref Configs.instance.adSetting.ShowInterstitialAfterLevel);

        GetRemoteBool("CrossPush" , ref Configs.instance.gameSetting.UseCrossPush);

        GetRemoteBool("InterHome" , ref Configs.instance.adSetting.InterHome);
        GetRemoteBool("InterBack" , ref Configs.instance.adSetting.InterBack);

        GetRemoteFloat("ADbreak"  , ref Configs.instance.adSetting.AdBreakTime);
        GetRemoteInt("SimpleEnd"  , ref Configs.instance.gameSetting.UseSimpleVictoryAfter);
        GetRemoteInt("SignInPush" , ref Configs.instance.gameSetting.ShowSignFirstDay);
        GetRemoteInt("RandomEnd"  , ref Configs.instance.gameSetting.ShowSpecialVictory);
        GetRemoteInt("HatPush"    , ref Configs.instance.gameSetting.HatPush);
        GetRemoteInt("RolePush"   , ref Configs.instance.gameSetting.RolePush);
        GetRemoteInt("GlassesPush", ref Configs.instance.gameSetting.GlassesPush);
        GetRemoteInt("WeaponPush" , ref Configs.instance.gameSetting.WeaponPush);
        GetRemoteListString("BundlePush" , ref Configs.instance.gameSetting.BundlePush);
        GetRemoteListString("VIPPush" , ref Configs.instance.gameSetting.VIPPush);
        GetRemoteListString("RatePush" , ref Configs.instance.gameSetting.RatePush);
        GetRemoteInt("maxLimitedPopupWindowType" , ref Configs.instance.gameSetting.maxLimitedPopupWindowType);
        GetRemoteInt("maxLimitedPopupWindowQty" , ref Configs.instance.gameSetting.maxLimitedPopupWindowQty);
        GetRemoteInt("maxLimitedPopupWindowCoin" , ref Configs.instance.gameSetting.maxLimitedPopupWindowCoin);
        GetRemoteInt("SpinSwitch" , ref Configs.instance.gameSetting.SpinSwitch);
        GetRemoteInt("HintCoin" , ref Configs.instance.gameSetting.HintCoin);
        GetRemoteInt("subtype" , ref Configs.instance.gameSetting.Subtype);
        GetRemoteInt("subpage" , ref Configs.instance.gameSetting.Subpage);
        GetRemoteInt("VIPCoin" , ref Configs.instance.gameSetting.VIPCoin);
        GetRemoteInt("VIPFREEROLE" , ref Configs.instance.gameSetting.VIPFreeRole);
        GetRemoteInt("VIPFREEHINT" , ref Configs.instance.gameSetting.VIPFreeHint);
        GetRemoteInt("VIPback" , ref Configs.instance.gameSetting.VIPBack);
        // The notification check runs before the statistics wait. SaveConfig runs only after that
        // wait ends, so the merged values are persisted last.
        AfterRemoteSync();
        yield return StatisticsRemoteConfig();
        Configs.instance.SaveConfig();
    }
    void AfterRemoteSync()
    {
        TryGetRemoteCoinBonus();
    }
    IEnumerator StatisticsRemoteConfig()
    {
        //等待统计插件到位
        yield return new WaitUntil(() => MonoSingleton<StatisticsTools>.instance.IsReady);
        string version = FBController.GetRemoteConfig("VariantVersion");
        MonoSingleton<StatisticsTools>.instance.SetCustomDimension(version);
    }

    /// <summary>
    /// Returns true only when the value was applied. For example, "12" sets 12 and returns true,
    /// while "abc" leaves the field unchanged and returns false. Any exception from the controller
    /// is swallowed as false.
    /// </summary>
    bool GetRemoteInt(string key,ref int set)
    {
        try
        {
            string value = FBController.GetRemoteConfig(key);
            if (value == string.Empty)
            {
                return false;
            }
            int vt = 0;
            bool parse = int.TryParse(value, out vt);
            if (parse)
            {
                set = vt;
            }
            return parse ;
        }
        catch (System.Exception)
        {
            return false;
        }
    }
    bool GetRemoteFloat(string key, ref float set)
    {
        try
        {
            string value = FBController.GetRemoteConfig(key);
            if (value == string.Empty)
            {
                return false;
            }
            float vt = 0;
            // Invariant culture makes "1.5" parse as 1.5 even on devices whose locale uses a comma
            // as the decimal separator.
            bool parse = float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out vt);
            if (parse)
            {
                set = vt;
            }
            return parse;
        }
        catch (System.Exception)
        {
            return false;
        }
    }
    /// <summary>
    /// The remote value is expected to be a JSON object keyed by the same name, for example
    /// {"BundlePush":["5","10"]}. The target is replaced with an empty list before parsing, so a
    /// missing key, or an exception after that point, leaves the setting empty. The method returns
    /// true only for a non-empty list.
    /// </summary>
    bool GetRemoteListString(string key, ref List<string> set)
    {
        try
        {
            string value = FBController.GetRemoteConfig(key);
            if (value == string.Empty)
            {
                return false;
            }
            set = new List<string>();
            var innerSet = JsonTools.Deserialize<Dictionary<string, List<string>>>(value);
            if (innerSet != null && innerSet.ContainsKey(key))
            {
                set = innerSet[key];
            }
            return set.Count > 0;
        }
        catch (System.Exception)
        {
            return false;
        }
    }
    /// <summary>
    /// Parses an integer and maps -1 to false and any other integer, such as 0, 1 or 5, to true. A
    /// non-numeric value such as "true" fails to parse and leaves the flag unchanged.
    /// </summary>
    bool GetRemoteBool(string key, ref bool set)
    {
        try
        {
            string value = FBController.GetRemoteConfig(key);
            if (value == string.Empty)
            {
                return false;
            }
            int vt = 0;
            bool parse = int.TryParse(value, out vt);
            if (parse)
            {
                set = vt != -1;
            }
            return parse;
        }
        catch (System.Exception)
        {
            return false;
        }
    }
    //Firebase默认情况下onresume不会主动触发，需要手动调用
    public void OnFocus()
    {
        // Repeats the launch-payload check when the app regains focus.
        TryGetRemoteCoinBonus();
    }
    void TryGetRemoteCoinBonus()
    {
        if (FBController == null)
        {
            return;
        }
        // Nothing happens unless the controller's init payload is a non-empty JSON object that
        // contains a from key.
        var initConfig = FBController.GetInitConfig();
        if (string.IsNullOrEmpty(initConfig))
        {
            return;
        }
        var deserialize = JsonTools.Deserialize<Dictionary<string, string>>(initConfig);
        if (deserialize != null && deserialize.ContainsKey("from"))
        {
            const string NotifyFrom = "from";
            const string NotifyTyoe = "picstyle";
            // The statistics event needs both from and picstyle. Its text has the form
            // PushOpen:<from>:<picstyle>:<hour>.
            if (deserialize.ContainsKey(NotifyFrom) && deserialize.ContainsKey(NotifyTyoe))
            {
                var fromType  = deserialize[NotifyFrom];
                var picType   = deserialize[NotifyTyoe];
                var nowTime   = Utils.GetNowTime();
                var nowHour   = Utils.DoubleBit(nowTime.Hour);
                //统计推送打开
                var pushEvent = "PushOpen:" + fromType + ":" + picType + ":" + nowHour;
                MonoSingleton<StatisticsTools>.instance.OnOpenApp(pushEvent);
            }
            var bonus = string.Empty;
            if(deserialize.ContainsKey("push_reward"))
            {
                bonus = deserialize["push_reward"];
            }
            // The reward coroutine starts whenever from is present. bonus stays empty when there
            // is no push_reward key.
            StartCoroutine(GetNotifyBonus(bonus));
        }
    }
    /// <summary>
    /// Waits for CSV data, then opens the coin notification. The amount defaults to 1000 when bonus
    /// is empty; "500" gives 500, and an unparsable value gives 0 because TryParse writes 0 on
    /// failure.
    /// </summary>
    IEnumerator GetNotifyBonus(string bonus)
    {
        yield return new WaitUntil(() => CSVTools.IsReady);
        var coinToGet = 1000;
        if(!string.IsNullOrEmpty(bonus))
        {
            int.TryParse(bonus, out coinToGet);
        }
        var openNotifyArgs = new NotificationOpenArgs(NotificationViewOpenType.GetCoin);
        openNotifyArgs.Coin = coinToGet;
        CSharpSingletion<EventManager>.Instance.OpenNotify(openNotifyArgs, new object[0]);
    }
}
