/*
 * Runs the daily login bonus: it stores the first launch time in PlayerPrefs, counts login days as
 * whole 24-hour spans from that moment, and grants the coin and item rewards of entries held by
 * BonusViewData. CheckIn grants an entry, marks it collected and opens a notice. WatchAD does the
 * same after a rewarded ad finishes, and the DoubleCoin handler hooked up in the constructor pays
 * an entry's coins again. IsFirstLogin must be asked before anything that calls CheckDate, because
 * that call stores the start time.
 */
using System;
using GameItem;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using UnityEngine;
using com.puzzle.minigame.model;
using com.puzzle.minigame.views;


namespace com.puzzle.minigame.controllers
{
    /// <summary>
    /// 可序列化的日期
    /// </summary>
    internal struct JsonDateTime
    {
        /// <summary>
        /// File-time ticks of the date; this is the field JsonUtility writes.
        /// </summary>
        public long value;

        /// <summary>
        /// Reads the stored ticks back as a local time.
        /// </summary>
        public static implicit operator DateTime(JsonDateTime jdt)
        {
            return DateTime.FromFileTime(jdt.value);
        }

        /// <summary>
        /// Stores the date as UTC file-time ticks and logs each conversion.
        /// </summary>
        public static implicit operator JsonDateTime(DateTime dt)
        {
            Debug.Log("Converted to JDT");
            JsonDateTime jdt = new JsonDateTime();
            jdt.value = dt.ToFileTimeUtc();
            return jdt;
        }
    }

    /// <summary>
    /// 每日签到控制器
    /// </summary>
    internal class LoginBonusController : CSharpSingletion<LoginBonusController>
    {
        //记录登陆日期key
        const string LOGIN_DATE_KEY = "LOGIN_DATE_KEY";


        public LoginBonusController()
        {
            // Hooks DoubleCoin to DoubleCoinEvent when the singleton is built.
            NewEventManager.DoubleCoinEvent += DoubleCoin;
        }

        /// <summary>
        /// Logs the ad click, and only in the rewarded-ad completion callback checks in Id and logs
        /// completion, so CheckIn's own clickCheckIn event is logged as well.
        /// </summary>
        public void WatchAD(int Id)
        {
            MonoSingleton<StatisticsTools>.instance.OnHandleLoginBonusGA(E_LoginBonusGAType.clickWatchAd, GetLoginDays());
           
            MonoSingleton<AdTools>.instance.ShowRewardAd(() =>
            {
                CheckIn(Id);
                MonoSingleton<StatisticsTools>.instance.OnHandleLoginBonusGA(E_LoginBonusGAType.clickWatchAd_Complete, GetLoginDays());                
            });
        }
        
        /// <summary>
        /// 签到
        /// </summary>
        public void CheckIn(int Id)
        {
            MonoSingleton<StatisticsTools>.instance.OnHandleLoginBonusGA(E_LoginBonusGAType.clickCheckIn, GetLoginDays());           
            // Id selects the entry. Coins are granted only when positive, and an item only when
            // skinId is not empty, with skinId parsed as an integer item id.
            BonusItem item = Model<BonusViewData>.Instance.GetDataById(Id);
            if (item.coin > 0)
            {
                // 发放金币
                Model<MyUserData>.Instance.AddGold(item.coin);
            }

            if (item.skinId != string.Empty)
            {
                // 发放道具
                Model<MyUserData>.Instance.AddItem(new ItemGetArgs(1, Utils.GetItemData(int.Parse(item.skinId)),
                    FromType.Free, ViewType.LoginBonusView));
            }

            // Marks the entry collected before the notice for it is opened.
            Model<BonusViewData>.Instance.OnGetBonus(Id);
			
			CSharpSingletion<EventManager>.Instance.OpenNotify(new NotificationOpenArgs(NotificationViewOpenType.BonusNotice), Id);

        }

        /// <summary>
        /// 看广告 谷歌获得双倍金币的活动
        /// </summary>
        /// <param name="id">签到的天数</param>
        private void DoubleCoin(int id)
        {
            // Pays the entry's coins once more, so together with CheckIn the player gets the
            // amount twice; the event value is used as the entry id.
            MonoSingleton<StatisticsTools>.instance.OnHandleLoginBonusGA(E_LoginBonusGAType.clickDoubleBonus_Complete, GetLoginDays());
            BonusItem item = Model<BonusViewData>.Instance.GetDataById(id);
            Model<MyUserData>.Instance.AddGold(item.coin);
        }

        public void OnCloseView()
        {
            // Saves only when there are entries.
            if (Model<BonusViewData>.Instance.m_items.Count > 0)
            {
                Model<BonusViewData>.Instance.SaveData();
            }
        }


        /// <summary>
        /// 检查是否第一次进入 
        /// 如果是第一次则添加当前时间为起始时间
        /// 否则判断 与起始时间的间隔 返回间隔的天数
        /// </summary>
        /// <returns></returns>
        public DateTime CheckDate()
        {
            // startTime ends up holding the saved first-login time. The first call
            // stores the current time, since a missing key reads back empty.
            DateTime startTime = DateTime.Now;
            string jsonDate = PlayerPrefs.GetString(LOGIN_DATE_KEY);
            if (jsonDate != string.Empty)
            {
                // The implicit conversion turns the stored ticks back into a local DateTime.
                startTime = JsonUtility.FromJson<JsonDateTime>(jsonDate);
            }
            else
            {
                PlayerPrefs.SetString(LOGIN_DATE_KEY, JsonUtility.ToJson((JsonDateTime) startTime));
            }

            return startTime;
        }

        /// <summary>
        /// 判断是否第一次登陆  
        /// </summary>
        /// <returns></returns>
        public bool IsFirstLogin()
        {
            // True until CheckDate first runs and stores the key; GetLoginDays, GetRemainTime and
            // the parameterless IsGetAward all call CheckDate and so end the first-login state.
            string jsonDate = PlayerPrefs.GetString(LOGIN_DATE_KEY);
            return jsonDate == string.Empty;
        }

        /// <summary>
        /// 获取距离下个领取时间的倒计时长
        /// </summary>
        public TimeSpan GetRemainTime(int day)
        {
            DateTime now = DateTime.Now;
            DateTime countStart = CheckDate();

            TimeSpan timeSpan = now - countStart;


            // Counts down to the start of login day `day`, which begins day-1 whole days after the
            // first launch. Example: an elapsed time of 0d 5h 20m 10s with day 3 gives 1 day plus
            // 18h 39m 50s, which is two days minus the elapsed time. For the current day or an
            // earlier one, the days clamp to 0, leaving the time to the end of the current day.
            int days = day - timeSpan.Days - 2;
            if (days < 0)
            {
                days = 0;
            }

            int hour = 23 - timeSpan.Hours;

            int minute = 59 - timeSpan.Minutes;

            // With 0 elapsed seconds this is 60, which the TimeSpan constructor carries into the
            // minutes, so 23, 59, 60 makes exactly one day.
            int sec = 60 - timeSpan.Seconds;


            return new TimeSpan(days, hour, minute, sec);
        }

        /// <summary>
        /// 获取登陆天数
        /// </summary>
        public int GetLoginDays()
        {
            DateTime now = DateTime.Now;
            DateTime countStart = CheckDate();

            TimeSpan timeSpan = now - countStart;

            // Day 1 is the first 24 hours after the first launch: a first launch at 10:00 gives 1
            // until 10:00 the next day and 2 from then on, whatever the calendar date.
            return timeSpan.Days + 1;
        }

        /// <summary>
        /// 是否已经领取
        /// </summary>
        public bool IsGetAward(int day)
        {
            bool isGetAward = false;
            // Only the entry whose day matches counts; a missing entry reads as not collected.
            BonusItem item = Model<BonusViewData>.Instance.m_items.Find(d => d.day == day);
            if (item != null && item.state == BonusState.Awarded)
            {
                isGetAward = true;
            }

            return isGetAward;
        }

        /// <summary>
        /// 是否已经领取
        /// </summary>
        public bool IsGetAward()
        {
            return IsGetAward(GetLoginDays());
        }

        /// <summary>
        /// 是否有可领取的奖励
        /// </summary>
        public void CanGetLoginBonus(Action<bool> callback)
        {
            bool _result = false;
            // The answer arrives through callback once GetData supplies the entries. It is true
            // when any entry for the current login day or an earlier one is still UnAwarded.
            Model<BonusViewData>.Instance.GetData(data =>
            {
                foreach (var item in data)
                {
                    if (item.day < GetLoginDays() || item.day == GetLoginDays())
                    {
                        if (item.state == BonusState.UnAwarded)
                        {
                            _result = true;
                            break;
                        }
                    }
                }

                callback(_result);
            });
        }
    }
}
