/*
 * Keeps a player's challenge-mode progress in two forms: per-level records in C_Chapters (best
 * stars, clear count, bonus flag), and a per-day unlock map beside fixed 30-by-5 grids of unlocked
 * and cleared day levels. Init must run on a fresh or loaded object so that every level and day
 * index counted by CSVTools gets an entry; entries already loaded are left as they are. UnLockDay,
 * UnlockDayLevel and ClearedDayLevel write the map and grids, and DayIsUnLock,
 * CheckDayLevelIsUnlock and the two count methods read them back. OnVictory adds a level record
 * when it is missing, while SetStar, HasGetBonus and SetHasGetBonus expect the record to exist
 * already.
 */
using System.Collections.Generic;
using com.puzzle.minigame.tools;
using UnityEngine;
[SerializeField]
public class UserChallengeChapterData
{
    /// <summary>
    /// key:dayIndex 
    /// value：是否解锁
    /// </summary>
    public Dictionary<int, bool> C_UnLockDay = new Dictionary<int, bool>();
    /// <summary>
    /// Keyed by challenge level index; Init fills indexes 0 through
    /// CSVTools.totalChallengeLevelCount, and OnVictory may add other keys.
    /// </summary>
    public Dictionary<int, ChallengeChapterData> C_Chapters = new Dictionary<int, ChallengeChapterData>();
    // 30天，每天5关的解锁状态
    // unlockArry[i,j] 表示第i天第j个关
    public bool[,] UnlockArray = new bool[30, 5];

    // 30天，每天5关的完成状态
    // ClearedArry[i,j] 表示第i天第j个关
    public bool[,] ClearedArry = new bool[30, 5];
    public UserChallengeChapterData()
    {
    }
    /// <summary>
    /// Only adds what is missing, so a loaded save keeps its stars, clear counts and unlocks, and
    /// levels or days added to the tables since then get default records.
    /// </summary>
    public void Init()
    {
        int _chapterlength = CSVTools.totalChallengeLevelCount;
        // Inclusive bound: a total of 10 creates keys 0 to 10, so 11 records.
        for (int i = 0; i <= _chapterlength; i++)
        {
            if (!this.C_Chapters.ContainsKey(i))
            {
                this.C_Chapters.Add(i, new ChallengeChapterData());
            }
        }

        #region 挑战模式数据初始化
        //判断存档天数与配置表中增加的天数是否一致，如果有新增则增加存档记录
        int _dayLength = CSVTools.getTotalDailyNumber;
        for (int i = 0; i <= _dayLength; i++)
        {
            if (!C_UnLockDay.ContainsKey(i))
            {
                C_UnLockDay.Add(i, false);
            }

        }
        // These loops index the fixed 30-by-5 grids, so the configured day total must not exceed
        // 30 and Utils.LevelsInDay must not exceed 5, or an IndexOutOfRangeException is thrown.
        int _levelLengthEIDayth = Utils.LevelsInDay;
        for (int i = 0; i < _dayLength; i++)
        {
            for (int j = 0; j < _levelLengthEIDayth; j++)
            {
                if (!UnlockArray[i, j])
                {
                    UnlockArray[i, j] = false;
                }
            }
        }
        for (int i = 0; i < _dayLength; i++)
        {
            for (int j = 0; j < _levelLengthEIDayth; j++)
            {
                if (!ClearedArry[i, j])
                {
                    ClearedArry[i, j] = false;
                }
            }
        }
        #endregion

    }
    /// <summary>
    /// Keeps the best result: with 2 stars stored, a call with 1 leaves 2 and returns 2, and a call
    /// with 3 stores and returns 3. The chapter key must exist, or the dictionary indexer throws
    /// KeyNotFoundException.
    /// </summary>
    public int SetStar(int chapter, int star)
    {
        C_Chapters[chapter].C_Star = Mathf.Max(C_Chapters[chapter].C_Star, star);
        return C_Chapters[chapter].C_Star;
    }
    public int GetStar(int chapterIndex)
    {
        // An index at or past the entry count returns 0 before any lookup; with the 11 entries
        // from a total of 10, index 11 or above gives 0.
        if (C_Chapters.Count <= chapterIndex)
        {
            //章节索引不存在
            return 0;
        }
        if (C_Chapters.ContainsKey(chapterIndex))
        {
            return C_Chapters[chapterIndex].C_Star;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// 解锁某一天
    /// </summary>
    public void UnLockDay(int dayIndex, bool unlockPrev)
    {
        // Every call unlocks level (0,0) again. Without unlockPrev only the given day and its
        // first level are marked; with it, each day from 0 to dayIndex and its first level are
        // marked, so dayIndex 2 unlocks days 0, 1, 2 and levels (0,0), (1,0), (2,0). dayIndex must
        // be below 30 for the grid write.
        UnlockDayLevel(0, 0);// 第1关默认解锁
        if (!unlockPrev)
        {
            UnLockDay(dayIndex);// 解锁新一天的挑战
            UnlockDayLevel(dayIndex, 0);//解锁新一天的第一关
        }
        else
        {
            for (int i = 0; i <= dayIndex; i++)
            {
                UnlockDayLevel(i, 0);//解锁新一天的第一关
                UnLockDay(i);
            }
        }

    }
    /// <summary>
    /// Sets the flag whether or not Init created the key, so days beyond the configured total can
    /// still be unlocked.
    /// </summary>
    private void UnLockDay(int dayIndex)
    {
        if (!C_UnLockDay.ContainsKey(dayIndex))
        {
            C_UnLockDay.Add(dayIndex, true);
        }
        else
        {
            C_UnLockDay[dayIndex] = true;
        }
    }

    /// <summary>
    /// 检查某一天是否解锁
    /// </summary>
    public bool DayIsUnLock(int dayIndex)
    {
        // Day 0 is reported unlocked even when its map entry is false or absent.
        if (dayIndex == 0)
        {
            return true;
        }
        if (C_UnLockDay.ContainsKey(dayIndex))
        {
            return C_UnLockDay[dayIndex];
        }
        else
        {
            return false;
        }
    }
    #region 解锁挑战模式新一天的第一关
    /// <summary>
    /// 解锁星期几，关卡几
    /// </summary>
    /// <param name="dayIndex">哪一天</param>
    /// <param name="dayLevelIndex">哪一关</param>
    public void UnlockDayLevel(int dayIndex, int dayLevelIndex)
    {
        // Indexes outside the 30-by-5 grid throw IndexOutOfRangeException.
        UnlockArray[dayIndex, dayLevelIndex] = true;
    }
    /// <summary>
    /// 判断该天该关卡是否解锁
    /// </summary>
    /// <param name="dayIndex">哪一天</param>
    /// <param name="dayLevelIndex">哪一关</param>
    /// <returns></returns>
    public bool CheckDayLevelIsUnlock(int dayIndex, int dayLevelIndex)
    {
        if (UnlockArray[dayIndex, dayLevelIndex])
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 完成某一天里的某一关
    /// </summary>
    /// <param name="dayIndex">完成所在天</param>
    /// <param name="dayLevelIndex">完成第几关</param>
    public void ClearedDayLevel(int dayIndex, int dayLevelIndex)
    {
        ClearedArry[dayIndex, dayLevelIndex] = true;
    }
    /// <summary>
    /// 查看一天里通关了的关卡数，用于统计一天的进度
    /// </summary>
    /// <param name="dayIndex"></param>
    /// <returns>返回该天完成的关卡数</returns>
    public int GetClearedDayLevelNum(int dayIndex)
    {
        int clearedDayLevelNum = 0;
        // Only the first Utils.LevelsInDay columns of the row are counted; dayIndex must be below
        // 30.
        for (int j = 0; j < Utils.LevelsInDay; j++)
        {
            if (ClearedArry[dayIndex, j])
            {
                clearedDayLevelNum += 1;
            }
        }
        return clearedDayLevelNum;
    }
    /// <summary>
    /// 查看所有天数里通关了的关卡数，用于统计当前进度
    /// </summary>
    /// <returns>返回所有天数完成的关卡数</returns>
    public int GetTotalClearedDayLevelNum()
    {
        int clearedDayLevelNum = 0;
        // Walks all 30 rows regardless of the configured day total.
        for (int i = 0; i < 30; i++)
        {
            for (int j = 0; j < Utils.LevelsInDay; j++)
            {
                if (ClearedArry[i, j])
                {
                    clearedDayLevelNum += 1;
                }
            }
        }
        return clearedDayLevelNum;
    }
    #endregion
    /// <summary>
    /// True only on the first victory. A new entry is added with 1 clear and returns true.
    /// An existing entry goes 0 to 1 and returns true, and later wins return false.
    /// </summary>
    public bool OnVictory(int levelIndex)
    {
        if (C_Chapters.ContainsKey(levelIndex))
        {
            C_Chapters[levelIndex].C_ClearanceTimes += 1;
        }
        else
        {
            // A new record starts with 0 stars and no bonus taken.
            C_Chapters.Add(levelIndex, new ChallengeChapterData(0, 1, false));
        }
        return C_Chapters[levelIndex].C_ClearanceTimes <= 1;
    }
    public bool HasGetBonus(int levelIndex)
    {
        // Throws KeyNotFoundException for a level index with no record, so Init or OnVictory must
        // have created it first.
        return C_Chapters[levelIndex].C_HasGetBonus;
    }
    public void SetHasGetBonus(int levelIndex, bool value)
    {
        C_Chapters[levelIndex].C_HasGetBonus = value;
    }
    public class ChallengeChapterData
    {
        public int C_Star = 0;
        /// <summary>
        /// 通关次数
        /// </summary>
        public int C_ClearanceTimes = 0;
        /// <summary>
        /// 当前关卡是否已经获取奖励
        /// </summary>
        public bool C_HasGetBonus = false;
        /// <summary>
        /// Chains to the full constructor with zero stars, zero clears and no bonus taken.
        /// </summary>
        public ChallengeChapterData() : this(0, 0, false)
        {

        }
        public ChallengeChapterData(int C_Star, int C_ClearanceTimes, bool C_HasGetBonus)
        {
            this.C_Star = C_Star;
            this.C_ClearanceTimes = C_ClearanceTimes;
            this.C_HasGetBonus = C_HasGetBonus;
        }
    }
}
