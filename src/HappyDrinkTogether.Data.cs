/*
 * Keeps a player's per-level progress and page unlock flags in two dictionaries keyed by index.
 * Init seeds default entries from the CSVTools counts. Gameplay then calls OnEnterGame when a
 * level starts and OnVictory when it is cleared, while SetStar keeps the best star count and the
 * page methods track which pages are open. Several accessors index _chapters directly, so they
 * rely on Init or OnEnterGame having created the entry first.
 */
using System.Collections.Generic;
using UnityEngine;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.tools;

[System.Serializable]
public class UserChapterData
{
    /// <summary>
    /// 解鎖頁面
    ///     Int=PageIndex,Bool=IsUnlock
    /// </summary>
    public Dictionary<int, bool> _unlockPage = new Dictionary<int, bool>();

    /// <summary>
    /// 關卡數據
    ///     Int=LevelIndex,ChapterData=ChapterData
    /// </summary>
    public Dictionary<int, ChapterData> _chapters = new Dictionary<int, ChapterData>();

    public UserChapterData()
    {

    }
    /// <summary>
    /// Adds default entries for chapters 0 through totalChapterCount and pages 0 through
    /// getTotalPageNumber, both bounds inclusive, so a count of 3 yields keys 0, 1, 2 and 3.
    /// Existing keys are left untouched, so calling it after loading saved data keeps progress and
    /// only fills gaps.
    /// </summary>
    public void Init()
    {
        int count = CSVTools.totalChapterCount;
        for (int i = 0; i <= count; ++i)
        {
            if (!_chapters.ContainsKey(i))
            {
                _chapters.Add(i, new ChapterData());
            }
        }
        int totalPageNumber = CSVTools.getTotalPageNumber;
        for (int i = 0; i <= totalPageNumber; ++i)
        {
            if (!_unlockPage.ContainsKey(i))
            {
                _unlockPage.Add(i, false);
            }
        }
    }

    /// <summary>
    /// Keeps the best result: with a stored 2 and a new 1 the star stays 2 and 2 is returned. The
    /// chapter must already exist, since the dictionary indexer throws KeyNotFoundException
    /// otherwise.
    /// </summary>
    public int SetStar(int chapter, int star)
    {
        _chapters[chapter].star = Mathf.Max(_chapters[chapter].star, star);
        return _chapters[chapter].star;
    }

    public int GetStar(int chapterIndex)
    {
        // Any index at or past the entry count returns 0 before the key lookup, so with 5 entries
        // index 5 returns 0 even if that key had been added out of order.
        if (_chapters.Count <= chapterIndex) { return 0; }
        if (_chapters.ContainsKey(chapterIndex))
        {
            return _chapters[chapterIndex].star;
        }
        else return 0;
    }

    /// <summary>
    /// Sums stars over the half-open range from pageIndex*ChaptersInPage up to
    /// (pageIndex+1)*ChaptersInPage; if ChaptersInPage were 10, page 2 would add chapters 20 to 29,
    /// and missing chapters count as zero.
    /// </summary>
    public int GetStarInPage(int pageIndex)
    {
        var startIndex    = pageIndex * Utils.ChaptersInPage;
        var endIndex      = (pageIndex + 1) * Utils.ChaptersInPage;
        int star          = 0;
        for (int i = startIndex; i < endIndex; i++)
        {
            if (_chapters.ContainsKey(i))
            {
                star += _chapters[i].star;
            }
        }
        return star;
    }

    public void UnLockPage(int pageIndex, bool unlockPrev)
    {
        // The achievement is reported on every call, before any flag changes and whether or not
        // the page was already open.
        MonoSingleton<StatisticsTools>.instance.OnAchievement(new AchievementArgs(AchievementType.UnlockNewPage, pageIndex));
        if (!unlockPrev)
        {
            UnLockPage(pageIndex);
        }
        else
        {
            // With unlockPrev, every page from 0 up to and including pageIndex is set, so
            // unlocking page 3 sets pages 0, 1, 2 and 3.
            for (int i = 0; i <= pageIndex; i++)
            {
                UnLockPage(i);
            }
        }
    }

    /// <summary>
    /// Sets the flag to true, adding the key when Init has not created it.
    /// </summary>
    private void UnLockPage(int pageIndex)
    {
        if (!_unlockPage.ContainsKey(pageIndex))
        {
            _unlockPage.Add(pageIndex, true);
        }
        else
        {
            _unlockPage[pageIndex] = true;
        }
    }  


    public bool PageIsUnlock(int pageIndex)
    {
        // Page 0 counts as unlocked regardless of its stored flag; every other page needs a stored
        // true.
        if (pageIndex == 0)
        {
            return true;
        }
        else if (_unlockPage.ContainsKey(pageIndex))
        {
            return _unlockPage[pageIndex];
        }
        return false;
    }

    /// <summary>
    /// The result comes from IsFirstEnter after the entry has been updated or created.
    /// </summary>
    public bool OnEnterGame(int levelIndex)
    {
        // A known level increments its entry count and records the timestamp only while it is
        // still 0, which serves as the not-yet-set marker.
        if (_chapters.ContainsKey(levelIndex))
        {
            _chapters[levelIndex].levelEnterTimes++;
            if (_chapters[levelIndex].FirstEnterTimeStamp == 0)
            {
                _chapters[levelIndex].FirstEnterTimeStamp = Utils.GetNowTimeStamp();
            }
        }
        else
        {
            // An unknown level gets a fresh entry with levelEnterTimes 0 and no timestamp, so
            // IsFirstEnter reports true for this call.
            _chapters.Add(levelIndex, new ChapterData());
        }
        return IsFirstEnter(levelIndex);
    }

    /// <summary>
    /// Returns true on the first clear. An unknown level gets a fresh entry with clearanceTimes 1,
    /// so this clear is counted and returns true.
    /// </summary>
    public bool OnVictory(int levelIndex)
    {
        if (_chapters.ContainsKey(levelIndex))
        {
            _chapters[levelIndex].clearanceTimes++;
        }
        else
        {
            _chapters.Add(levelIndex, new ChapterData(0, 0, 1, false));
        }

        // An existing level at clearanceTimes 0 becomes 1 and returns true; a second clear gives 2
        // and returns false.
        return _chapters[levelIndex].clearanceTimes <= 1;
    }

    /// <summary>
    /// IsFirstEnter, HasGetBonus and SetHasGetBonus index _chapters directly, so each throws
    /// KeyNotFoundException for a level with no entry.
    /// </summary>
    public bool IsFirstEnter(int levelIndex)
    {
        return _chapters[levelIndex].levelEnterTimes <= 1;
    }

    public bool HasGetBonus(int levelIndex)
    {
        return _chapters[levelIndex].hasGetBonus;
    }

    public void SetHasGetBonus(int levelIndex, bool value)
    {
        _chapters[levelIndex].hasGetBonus = value;
    }

    /// <summary>
    /// 回傳第幾天登入該關
    /// </summary>
    public int EnterLevelDayPass(int levelIndex = -1)
    {
        // The default of -1 means the current chapter from MyUserData; a level with no entry then
        // returns -1.
        if (levelIndex == -1)
            levelIndex = Model<MyUserData>.Instance.UserNowChapterIndex;

        if (!_chapters.ContainsKey(levelIndex))
            return -1;

        var now_time_stamp          = Utils.GetNowTimeStamp();
        var first_enter_time_stamp  = _chapters[levelIndex].FirstEnterTimeStamp;
        // The day count comes from Utils.DayLapse between now and the first entry timestamp, cast
        // to int; a level never entered through OnEnterGame still holds a timestamp of 0.
        var time_pass               = Utils.DayLapse(now_time_stamp, first_enter_time_stamp, true);
        return (int)time_pass;
    }

    #region DataClass

    /// <summary>
    /// Per-level record. Neither constructor sets FirstEnterTimeStamp, so it starts at 0 until
    /// OnEnterGame writes it.
    /// </summary>
    public class ChapterData
    {
        public int levelEnterTimes;
        public int FirstEnterTimeStamp;
        public int star;
        public int clearanceTimes;
        public bool hasGetBonus;

        public ChapterData() : this(0, 0, 0, false) { }

        public ChapterData(int levelEnterTimes, int star, int clearanceTimes, bool hasGetBonus)
        {
            this.levelEnterTimes = levelEnterTimes;
            this.star = star;
            this.clearanceTimes = clearanceTimes;
            this.hasGetBonus = hasGetBonus;
        }
    }


    #endregion

}
