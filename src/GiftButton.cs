/*
 * Drives a daily free-coin gift. Once a second, Check compares the current timestamp with the last
 * claim, then enables the open button and shows either a countdown or the localized ready text.
 * Opening shows a window with the bonus label. Claiming by button or by rewarded video closes the
 * window, stores the claim time, adds the base, video-doubled or VIP-doubled gold, plays the coin
 * effect toward the gold counter and asks CSVTools to write its file. canGetBonus is read-only
 * outside and mirrors the last Check.
 */
using Assets.SimpleLocalization;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.tools;
using UnityEngine;
using UnityEngine.UI;

public class GiftButton : MonoBehaviour {

    [SerializeField] private GameObject gift_Window;

    [SerializeField] private Text giftText;

    [SerializeField] private Button btn_OpenGift;

    [SerializeField] private Button btn_GetCoin;

    [SerializeField] private RewardButton btn_WatchVideo;

    [SerializeField] private GoldAddEffect gold_effect;

    [SerializeField] private Text bonusTxt;

    /// <summary>
    /// A serialized value of 0 means the shop config DailyGiftCoin is used instead; Start reads it
    /// once.
    /// </summary>
    [SerializeField] private int bonus;

    public bool canGetBonus { get; private set; }

    private void Start()
    {
        if (null == giftText)
        {
            giftText = GetComponent<Text>();
        }

        // The open button starts disabled and stays so until a Check, run after CSVTools is ready,
        // finds the delay elapsed.
        canGetBonus = false;
        ToggleGiftEnable(false);
        if (bonus == 0)
        {
            bonus = ConfigSettings.Configs.instance.shopSetting.DailyGiftCoin;
        }

        InitListener();
        InitButtons();
        // Check runs immediately and then every second until OnDestroy cancels it.
        InvokeRepeating("Check", 0, 1);
    }

    private void UpdateBonusTxt()
    {
        if (null == bonusTxt) return;
        // The label shows the base amount with a VIP note. For example, bonus 100 for a VIP reads
        // GET 100 x 2(vip) COINS, while GetBonus credits 200.
        var txt = bonus + (Model<MyUserData>.Instance.IsVip ? " x 2(vip)" : string.Empty);
        bonusTxt.text = "GET " + txt + " COINS";
    }

    private void InitButtons()
    {
        if (null != btn_GetCoin)
        {
            btn_GetCoin.onClick.AddListener(() => { GetBonus(false); });
        }

        if (null != btn_WatchVideo)
        {
            // A finished rewarded video claims the doubled bonus.
            btn_WatchVideo.CallBackReward = () => { GetBonus(true); };
        }
    }

    private void InitListener()
    {
        btn_OpenGift.onClick.AddListener(() =>
        {
            UpdateBonusTxt();
            ToggleGiftWindow(true);
        });

        // These listeners only close the window; the claims themselves are wired in InitButtons
        // and through the video reward callback.
        btn_GetCoin.onClick.AddListener(() => { ToggleGiftWindow(false); });

        btn_WatchVideo.Button.onClick.AddListener(() => { ToggleGiftWindow(false); });
    }

    private void GetBonus(bool doubleBonus)
    {
        ToggleGiftWindow(false);
        // The claim time is saved before gold is added, so the next Check restarts the countdown
        // from now.
        Model<MyUserData>.Instance.LastGetDailyGiftCoinTimeStamp = Utils.GetNowTimeStamp();
        GoldBtn.UpdateTexts();
        var fromValue = Model<MyUserData>.Instance.Gold;
        // A negative bonus is clamped to 0. Example: bonus 100 claimed via video gives 200, and a
        // VIP doubles that to 400.
        bonus = Mathf.Max(0, bonus);

        var addGold = doubleBonus ? bonus * 2 : bonus;
        if (Model<MyUserData>.Instance.IsVip)
        {
            addGold *= 2;
        }

        var isSucces = Model<MyUserData>.Instance.AddGold(addGold,
            new CoinGetArgs(addGold, doubleBonus ? FromType.Rewarded : FromType.Free, ViewType.DailyGiftView), null);

        if (null != gold_effect)
        {
            gold_effect.ShowEffect(fromValue, Model<MyUserData>.Instance.Gold,
                FindObjectOfType<GoldBtn>().textCompoent);
        }
        MonoSingleton<CSVTools>.instance.WriteFile();
    }

    private void Check()
    {
        if (!CSVTools.IsReady)
            return;
        var getTimestamp = Utils.GetNowTimeStamp();
        var timespan = getTimestamp - Model<MyUserData>.Instance.LastGetDailyGiftCoinTimeStamp;
        // Remaining wait in seconds, floored at 0. For example, a 3600 delay with 3000 elapsed
        // leaves 600, and any elapsed time past 3600 gives 0.
        var timeDelay = Mathf.Max(0, ConfigSettings.Configs.instance.shopSetting.DailyGiftSecondDelay - timespan);

        canGetBonus = timeDelay == 0;

        ToggleGiftEnable(canGetBonus);
        UpdateTextTime(timeDelay);
    }

    private void UpdateTextTime(int second)
    {
        if (null == giftText) return;

        if (second == 0)
        {
            giftText.text = LocalizationManager.Localize("Home.READY");
        }
        else
        {
            giftText.text =
                Utils.GetTimeMinute(second, true) + ":" +
                Utils.GetTimeModMinute(second, true);
        }
    }

    private void ToggleGiftEnable(bool enable)
    {
        if (null == btn_OpenGift) return;
        // Turning off the Button component stops it from responding to clicks while the wait runs.
        btn_OpenGift.enabled = enable;
    }

    private void ToggleGiftWindow(bool enable)
    {
        if (null != gift_Window)
        {
            if (enable)
            {
                UpdateBonusTxt();
            }

            gift_Window.SetActive(enable);
        }
    }

    private void OnDestroy()
    {
        CancelInvoke();
    }
}
