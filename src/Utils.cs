using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameItem;
using ChapterConfig;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.tools;

/// <summary>
/// Shared helpers: time stamps and day counting, delayed calls, item look-ups over the Configs
/// item database, costs, chapter/page/day index arithmetic, unlock checks, stars and hint lines.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Seconds since 1970 (UTC) of the first call of any first-enter helper; kept in PlayerPrefs.
    /// </summary>
    private const string FirstEnterKey = "FirstEnterGameTimeStamp";

    /// <summary>
    /// Ten chapters make a page, five challenge levels a day.
    /// </summary>
    public const int ChaptersInPage = 10;
    public const int LevelsInDay = 5;
    private const int LevelsInProgress = 5;

    /// <summary>
    /// A drawn line counts as the hint line when both ends lie within this distance of the hint's
    /// ends, in either direction.
    /// </summary>
    private const double SimilarLineDistance = 1.0;

    private static CoroutineMono _coroutineHost;

    #region time
    /// <summary>
    /// The clock at the start of the app; from there the time since startup is added, so time
    /// stamps move with the game's own time.
    /// </summary>
    private static readonly int StartTimeStamp = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - (int)Time.realtimeSinceStartup;

    public static int GetNowTimeStamp()
    {
        return StartTimeStamp + (int)Time.realtimeSinceStartup;
    }

    public static DateTime GetNowTime()
    {
        return DateTimeOffset.FromUnixTimeSeconds(GetNowTimeStamp()).LocalDateTime;
    }

    /// <summary>
    /// Two digits at least, e.g. 5 gives "05".
    /// </summary>
    public static string DoubleBit(int value)
    {
        return value.ToString("00");
    }

    /// <summary>
    /// Local calendar day number of a time stamp, counted from 1970-01-01.
    /// </summary>
    public static int Stamp2Day(int timeStamp)
    {
        DateTime local = DateTimeOffset.FromUnixTimeSeconds(timeStamp).LocalDateTime;
        return (int)(local.Date - new DateTime(1970, 1, 1)).TotalDays;
    }

    public static int Stamp2Day(string timeStamp)
    {
        int stamp;
        int.TryParse(timeStamp, out stamp);
        return Stamp2Day(stamp);
    }

    /// <summary>
    /// Days between two time stamps, whichever is later: calendar days when byDay, else elapsed
    /// time in days.
    /// </summary>
    public static float DayLapse(int timeStampA, int timeStampB, bool byDay)
    {
        if (byDay)
        {
            return Mathf.Abs(Stamp2Day(timeStampA) - Stamp2Day(timeStampB));
        }
        return Mathf.Abs(timeStampA - timeStampB) / 86400f;
    }

    public static float DayLapse(string timeStampA, string timeStampB, bool byDay)
    {
        int a;
        int b;
        int.TryParse(timeStampA, out a);
        int.TryParse(timeStampB, out b);
        return DayLapse(a, b, byDay);
    }

    /// <summary>
    /// True until the first-enter time has been recorded by one of the day counters.
    /// </summary>
    public static bool IsFirstLogin()
    {
        return PlayerPrefs.GetInt(FirstEnterKey, 0) == 0;
    }

    private static int GetFirstEnterTimeStamp()
    {
        int first = PlayerPrefs.GetInt(FirstEnterKey, 0);
        if (first == 0)
        {
            first = GetNowTimeStamp();
            PlayerPrefs.SetInt(FirstEnterKey, first);
            PlayerPrefs.Save();
        }
        return first;
    }

    /// <summary>
    /// Calendar day of play, 1 on the day of the first enter.
    /// </summary>
    public static int DayLapseFirstEnterGame()
    {
        return (int)DayLapse(GetNowTimeStamp(), GetFirstEnterTimeStamp(), true) + 1;
    }

    /// <summary>
    /// Number of challenge days open: days 0 .. GetLoginDays()-1 are open and day GetLoginDays()
    /// opens at the next midnight.
    /// </summary>
    public static int GetLoginDays()
    {
        return DayLapseFirstEnterGame();
    }

    /// <summary>
    /// Time left until challenge day dayIndex opens, at the midnight dayIndex days after the first
    /// enter; zero once it is open.
    /// </summary>
    public static TimeSpan GetRemainTime(int dayIndex)
    {
        DateTime firstDay = DateTimeOffset.FromUnixTimeSeconds(GetFirstEnterTimeStamp()).LocalDateTime.Date;
        TimeSpan remain = firstDay.AddDays(dayIndex) - DateTime.Now;
        return remain > TimeSpan.Zero ? remain : TimeSpan.Zero;
    }

    /// <summary>
    /// Whole minutes of a count of seconds, e.g. 125 gives "2" or, with doubleBit, "02".
    /// </summary>
    public static string GetTimeMinute(int second, bool doubleBit)
    {
        int minute = second / 60;
        return doubleBit ? DoubleBit(minute) : minute.ToString();
    }

    /// <summary>
    /// Seconds left over after the whole minutes, e.g. 125 gives "5" or, with doubleBit, "05".
    /// </summary>
    public static string GetTimeModMinute(int second, bool doubleBit)
    {
        int rest = second % 60;
        return doubleBit ? DoubleBit(rest) : rest.ToString();
    }
    #endregion

    #region calls
    /// <summary>
    /// Starts a coroutine on a hidden object that lives across scenes.
    /// </summary>
    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        if (_coroutineHost == null)
        {
            GameObject go = new GameObject("CoroutineMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _coroutineHost = go.AddComponent<CoroutineMono>();
        }
        return _coroutineHost.StartCoroutine(routine);
    }

    /// <summary>
    /// Runs the action after delay seconds of real time, so it also runs while the game is frozen.
    /// </summary>
    public static void DelayCall(Action action, float delay)
    {
        StartCoroutine(DelayRoutine(action, delay));
    }

    private static IEnumerator DelayRoutine(Action action, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        action();
    }

    /// <summary>
    /// Hands the call to CountDownMono, which counts it down in its Update; a caller id already
    /// waiting there is not added again.
    /// </summary>
    public static void DelayCallByUpdate(int callerId, float delay, Action action)
    {
        MonoSingleton<CountDownMono>.instance.AddDelay(new DelayData(callerId, action, delay));
    }

    /// <summary>
    /// Stops or restarts everything that runs on scaled time.
    /// </summary>
    public static void FreezeGame(bool freeze)
    {
        Time.timeScale = freeze ? 0f : 1f;
    }

    public static void ClearAllDelegates<T>(ref T handler) where T : Delegate
    {
        handler = null;
    }
    #endregion

    #region misc
    /// <summary>
    /// URL for WWW of a local file path.
    /// </summary>
    public static string GetUrl(string path)
    {
        if (string.IsNullOrEmpty(path) || path.Contains("://"))
        {
            return path;
        }
        return "file://" + path;
    }

    public static int GetMin(params int[] values)
    {
        return values.Min();
    }

    public static Color ColorRgb255(int r, int g, int b, int a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// A mass set for scale 1 grows with the area the item covers.
    /// </summary>
    public static float GetMassScale(Transform transform)
    {
        return Mathf.Abs(transform.localScale.x * transform.localScale.y);
    }

    /// <summary>
    /// The vector turned by angle degrees, counterclockwise, as a z rotation turns it.
    /// </summary>
    public static Vector2 RotateVector(Vector2 vector, float angle)
    {
        float rad = angle * Mathf.Deg2Rad;
        float cos = Mathf.Cos(rad);
        float sin = Mathf.Sin(rad);
        return new Vector2(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos);
    }

    /// <summary>
    /// Folder under Resources/prefabs/goods that holds the prefabs of an item type.
    /// </summary>
    public static string GetTypePath(GameItemConfig.ItemType type)
    {
        return type.ToString();
    }

    public static List<T> RemoveNull<T>(List<T> list) where T : class
    {
        return list.Where(x => x != null).ToList();
    }

    /// <summary>
    /// A shuffled copy of the array; the array itself keeps its order.
    /// </summary>
    public static T[] GetDisruptedItems<T>(this T[] items)
    {
        T[] result = (T[])items.Clone();
        for (int i = result.Length - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = result[i];
            result[i] = result[j];
            result[j] = temp;
        }
        return result;
    }
    #endregion

    #region items
    public static GameItemDataBase ItemDataBase
    {
        get { return ConfigSettings.Configs.instance.gameItems; }
    }

    public static BasicGameItemsData GetItemData(int id)
    {
        if (ItemDataBase.GetAll == null)
        {
            return null;
        }
        return ItemDataBase.GetAll.FirstOrDefault(x => x.ID == id);
    }

    public static Sprite GetItemIcon(int id)
    {
        BasicGameItemsData data = GetItemData(id);
        return data == null ? null : BasicGameItemsData.GetIcon(data);
    }

    /// <summary>
    /// Items of the type that can be bought and are not owned for good.
    /// </summary>
    public static List<BasicGameItemsData> GetItemDatas(ItemType type)
    {
        List<BasicGameItemsData> ofType = ItemDataBase.SearchByItemType(type);
        if (ofType == null)
        {
            return new List<BasicGameItemsData>();
        }
        List<BasicGameItemsData> notOwned = ItemDataBase.WhereAnd(SearchType.NotBelong, SearchType.IsSimpleItem);
        return ofType.Where(notOwned.Contains).ToList();
    }

    /// <summary>
    /// Timed items whose time has run out while still in the bag.
    /// </summary>
    public static List<BasicGameItemsData> CheckVisible()
    {
        if (ItemDataBase.GetAll == null)
        {
            return new List<BasicGameItemsData>();
        }
        int now = GetNowTimeStamp();
        return ItemDataBase.GetAll.Where(x => x.state.itemNumber > 0 && x.state.countDown > 0 &&
                                              x.state.getTime + x.state.countDown <= now).ToList();
    }

    /// <summary>
    /// The dressing page an item belongs to: hats on Hat, the other slots on Face.
    /// </summary>
    public static ItemType ItemTypeConvert(BasicGameItemsData item)
    {
        switch (item.Type)
        {
            case GameItemClassType.Character:
                return ItemType.Character;
            case GameItemClassType.KnifeLight:
                return ItemType.Knife;
            case GameItemClassType.Dress:
                SkinData skin = item as SkinData;
                if (skin == null || skin.wear == null)
                {
                    return ItemType.UNKNOWN;
                }
                return skin.wear.slot == SkinSlot.hat ? ItemType.Hat : ItemType.Face;
            default:
                return ItemType.UNKNOWN;
        }
    }

    /// <summary>
    /// Gold for one lottery draw on a dressing page, as StatisticsTools.OnGetItem reports it.
    /// </summary>
    public static int GetCost(ItemType type)
    {
        switch (type)
        {
            case ItemType.Character:
                return 4000;
            case ItemType.Knife:
                return 1500;
            case ItemType.Face:
                return 1000;
            default:
                return 500;
        }
    }

    /// <summary>
    /// Gold to buy one chosen item: twice a draw on its page.
    /// </summary>
    public static float GetEquipCost(BasicGameItemsData item)
    {
        return GetCost(ItemTypeConvert(item)) * 2f;
    }

    /// <summary>
    /// Store price of the product a button buys; empty when it buys none or has no price.
    /// </summary>
    public static string GetCost(ButtonType type)
    {
        ConfigSettings.ProductType product;
        switch (type)
        {
            case ButtonType.Shop_Item1:
                product = ConfigSettings.ProductType.Item1;
                break;
            case ButtonType.Shop_Item2:
                product = ConfigSettings.ProductType.Item2;
                break;
            case ButtonType.Shop_Item3:
                product = ConfigSettings.ProductType.Item3;
                break;
            case ButtonType.Shop_Item4:
                product = ConfigSettings.ProductType.Item4;
                break;
            case ButtonType.Shop_Item5_Bundle:
                product = ConfigSettings.ProductType.Bundle;
                break;
            case ButtonType.Subscribe:
                product = ConfigSettings.ProductType.Subscribe;
                break;
            default:
                return string.Empty;
        }
        return GetCost(p => p.type == product);
    }

    public static string GetCost(Func<ConfigSettings.ProductInfoSetting, bool> check)
    {
        if (ConfigSettings.Configs.instance.Products == null)
        {
            return string.Empty;
        }
        ConfigSettings.ProductInfoSetting info = ConfigSettings.Configs.instance.GetProductInfo(check);
        return info == null || info.Cost == null ? string.Empty : info.Cost;
    }

    /// <summary>
    /// The "BuySkin" red point shows while some item for sale costs no more than the gold held.
    /// </summary>
    public static void CheckBuySkinRedPoint()
    {
        RedPoint redPoint = CSharpSingletion<ScriptObjectTools>.Instance.Get<RedPoint>("BuySkin");
        if (null == redPoint)
        {
            return;
        }
        int gold = Model<MyUserData>.Instance.Gold;
        redPoint.Visible = ItemDataBase.WhereAnd(SearchType.NotBelong, SearchType.IsSimpleItem)
                                       .Any(x => GetEquipCost(x) <= gold);
        RedPointTools.ForceUpdateOnce();
    }
    #endregion

    #region chapters
    /// <summary>
    /// Stars by ink used: 3 below a third of the ink, 2 below two thirds, else 1.
    /// </summary>
    public static int GetNowStar()
    {
        if (null == Slicer2DController.instance)
        {
            return 3;
        }
        float used = Slicer2DController.instance.GetDrawingLimitPercent;
        return Mathf.Clamp(3 - Mathf.FloorToInt(used * 3f), 1, 3);
    }

    public static int ChapterIndex2PageIndex(int chapterIndex)
    {
        return chapterIndex / ChaptersInPage;
    }

    /// <summary>
    /// Place of a chapter on the victory progress bar of five.
    /// </summary>
    public static int ChapterIndexInProgress(int chapterIndex)
    {
        return chapterIndex % LevelsInProgress;
    }

    public static int ChapterIndex2DayIndex(int challengeIndex)
    {
        return challengeIndex / LevelsInDay;
    }

    public static int ChapterIndexInDayIndex(int challengeIndex)
    {
        return challengeIndex % LevelsInDay;
    }

    /// <summary>
    /// A level with the monkey among its items.
    /// </summary>
    public static bool IsMonkeyLevel(int chapterIndex)
    {
        ChapterConfigData data = MonoSingleton<ChapterDataTools>.instance.Get(chapterIndex);
        return data != null && data.itemConfig.ItemsInfo.Any(x => x != null && x.ItemName == "monkey");
    }

    /// <summary>
    /// A chapter can be played when it exists and its page is unlocked (page 0 always is); VIP
    /// and unlocked users play every page.
    /// </summary>
    public static bool CheckUnlockChapter(int chapterIndex)
    {
        if (chapterIndex < 0 || chapterIndex >= CSVTools.totalChapterCount)
        {
            return false;
        }
        MyUserData user = Model<MyUserData>.Instance;
        if (user.IsVip || user.IsUnlockUser)
        {
            return true;
        }
        UserChapterData chapters = user.GetUserChapterData();
        int page = ChapterIndex2PageIndex(chapterIndex);
        return page == 0 || (chapters != null && chapters.PageIsUnlock(page));
    }

    public static bool CheckUnlockChallengeChapter(int challengeIndex)
    {
        return CheckUnlockChallengeChapter(ChapterIndex2DayIndex(challengeIndex), ChapterIndexInDayIndex(challengeIndex));
    }

    /// <summary>
    /// A challenge level can be played when it exists, its day is open and it has been unlocked.
    /// </summary>
    public static bool CheckUnlockChallengeChapter(int dayIndex, int levelInDay)
    {
        if (!ChallengeLevelExists(dayIndex, levelInDay))
        {
            return false;
        }
        UserChallengeChapterData data = Model<MyUserData>.Instance.GetUserChallengeChapterData();
        return data.DayIsUnLock(dayIndex) && data.CheckDayLevelIsUnlock(dayIndex, levelInDay);
    }

    public static void SetDayChapterCleared(int challengeIndex)
    {
        int day = ChapterIndex2DayIndex(challengeIndex);
        int level = ChapterIndexInDayIndex(challengeIndex);
        if (ChallengeLevelExists(day, level))
        {
            Model<MyUserData>.Instance.GetUserChallengeChapterData().ClearedDayLevel(day, level);
        }
    }

    /// <summary>
    /// Unlocks the next level of the same day; the first level of a day opens only once the day
    /// itself is open.
    /// </summary>
    public static void SetDaychapterUnlcok(int challengeIndex)
    {
        int day = ChapterIndex2DayIndex(challengeIndex);
        int level = ChapterIndexInDayIndex(challengeIndex);
        if (!ChallengeLevelExists(day, level))
        {
            return;
        }
        UserChallengeChapterData data = Model<MyUserData>.Instance.GetUserChallengeChapterData();
        if (level != 0 || data.DayIsUnLock(day))
        {
            data.UnlockDayLevel(day, level);
        }
    }

    /// <summary>
    /// The saved state holds 30 days; a level exists when the challenge tables have it.
    /// </summary>
    private static bool ChallengeLevelExists(int dayIndex, int levelInDay)
    {
        int index = dayIndex * LevelsInDay + levelInDay;
        return dayIndex >= 0 && dayIndex < 30 && levelInDay >= 0 && levelInDay < LevelsInDay &&
               index < CSVTools.totalChallengeLevelCount;
    }
    #endregion

    #region hint lines
    public static List<Vector2D> ToSlice2D(Vector2[] line)
    {
        return line.Select(p => new Vector2D(p)).ToList();
    }

    /// <summary>
    /// True when the drawn line starts and ends near the hint line's ends, drawn either way.
    /// </summary>
    public static bool CheckLineSimilar(List<Vector2D> drawnLine, List<Vector2D> hintLine)
    {
        if (drawnLine == null || hintLine == null || drawnLine.Count == 0 || hintLine.Count == 0)
        {
            return false;
        }
        Vector2D drawnStart = drawnLine[0];
        Vector2D drawnEnd = drawnLine[drawnLine.Count - 1];
        Vector2D hintStart = hintLine[0];
        Vector2D hintEnd = hintLine[hintLine.Count - 1];
        bool sameWay = Vector2D.Distance(drawnStart, hintStart) < SimilarLineDistance &&
                       Vector2D.Distance(drawnEnd, hintEnd) < SimilarLineDistance;
        bool otherWay = Vector2D.Distance(drawnStart, hintEnd) < SimilarLineDistance &&
                        Vector2D.Distance(drawnEnd, hintStart) < SimilarLineDistance;
        return sameWay || otherWay;
    }
    #endregion
}
