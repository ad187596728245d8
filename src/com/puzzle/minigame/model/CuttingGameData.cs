/*
 * Holds the state of the cutting game in progress: the current chapter configuration, scene object
 * references, star count, slicing points and flags, per-chapter failure counts, and start and end
 * times. ResetParam prepares a level and, when asked, also runs InitParam for first-time setup.
 * AddFailTimes and the fail getters share one dictionary keyed by chapter. StartTimeStatus and
 * FinishTimeStatus bracket a play so CostTime can report its length.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using System;
using com.puzzle.minigame.CatActor;
using GameItem;
using com.puzzle.minigame.framework;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.bases;

namespace com.puzzle.minigame.model
{
    /// <summary>
    /// 游戏过程中的数据
    /// </summary>
    public class CuttingGameData : Model<CuttingGameData>
    {
        public int LastHintChapterIndex = -1;

        public bool IsAutoHint;
        /// <summary>
        /// 关卡完成状态
        /// 包含默认状态：0
        /// 按箱子关卡accomplished：1
        /// 按箱子关卡failure：2
        /// 按挂件关卡accomplished：3
        /// 按挂件关卡failure：4
        /// </summary>
        public PlayState PlayState { get; set; }

        /// <summary>
        /// 获取当前关卡限制类型数组
        /// </summary>
        public ChapterConfig.PlayerLimit[] GetCurLevelLimitTypes
        {
            get { return this.CurrentChapterData.basicConfig.playerLimit; }
        }

        /// <summary>
        /// 检查当前关卡是否存在相应的限制物件
        /// </summary>
        /// <returns></returns>
        public bool CheckIfContainLimitsType(ChapterConfig.PlayerLimit limitToCheck)
        {
            // Linear scan of the chapter's limit array using Equals; returns true on the first
            // match.
            foreach (var limit in GetCurLevelLimitTypes)
            {
                if (limit.Equals(limitToCheck))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 关卡失败次数提示计数
        /// </summary>
        private int _mFailNoticeTimes = 2;

        /// <summary>
        /// 关卡失败次数提示缓存区
        /// </summary>
        private Dictionary<int, int> _mFailTimesBuffer = new Dictionary<int, int>();

        /// <summary>
        ///  用于初始化游戏的参数
        /// </summary>
        private void InitParam()
        {
            this.CameraHasResetAndReady = false;
            this.InHintState = false;
            this.CurStar = 3;
            // Restarts the count manager from zero with a new purchase handler each time the game
            // parameters are initialised.
            CSharpSingletion<CountCutManager>.Instance.Init(0, new CutCountPurchaseHandler());
        }

        /// <summary>
        /// 用于初始化关卡的参数
        /// </summary>
        /// <param name="resetFirstTimes"></param>
        public void ResetParam(bool resetFirstTimes = false)
        {
            this.CurSlicePoints2D = new List<Vector2D>();
            this.StartTimeStatus();
            this.HasDrawFirstLine = false;
            // Cut counters are cleared every level, while the count manager's Init runs only
            // through InitParam below.
            CSharpSingletion<CountCutManager>.Instance.TotalCount = 0;
            UnityEngine.Debug.Log(CSharpSingletion<CountCutManager>.Instance.TotalCount);
            CSharpSingletion<CountCutManager>.Instance.ResetCut();
            this.SliceDown = false;
            this.IsNoInkState = false;
            // First-time setup runs last, so its values (three stars, flags cleared) are applied
            // after the per-level reset.
            if (resetFirstTimes)
            {
                this.InitParam();
            }
        }

        /// <summary>
        /// 游戏解算配置 ， 包括关卡数据 玩家数据 等等， 在 ，CustomPhysicsYou , Main 里面进行数据的解算， 方便对 关卡 玩法进行设置
        /// </summary>
        public ChapterConfig.ChapterConfigData CurrentChapterData { get; set; }

        public ChapterConfig.ChapterTargetType GetTargetType
        {
            get
            {
                // With no chapter loaded, the target type reads as Food.
                if (this.CurrentChapterData == null)
                {
                    return ChapterConfig.ChapterTargetType.Food;
                }
                return this.CurrentChapterData.basicConfig.targetType;
            }
        }

        public GameObject m_player;

        /// <summary>
        /// 门
        /// </summary>
        public GameObject m_door;

        /// <summary>
        /// 大小target
        /// </summary>
        public GameObject m_target;

        /// <summary>
        /// 敌人
        /// </summary>
        public GameObject m_enemy;

        /// <summary>
        /// 星星在关卡中的占位
        /// </summary>
        public List<GameObject> m_stars;

        /// <summary>
        /// 当前星数
        /// </summary>
        public int CurStar;

        public bool CameraHasResetAndReady;

        /// <summary>
        /// 什么时候开始显示遮罩 
        /// </summary>
        public Vector3 MaskAppear;

        public const float ScaleLimitLength = 7f;

        /// <summary>
        /// 是否限制切割
        /// </summary>
        public bool LimitSliceNow;

        /// <summary>
        /// 是否第一次切割。
        /// </summary>
        public bool SliceDown;

        public bool InHintState;

        public bool HasDrawFirstLine;

        /// <summary>
        /// 打点数据
        /// </summary>
        public List<Vector2D> CurSlicePoints2D;
        /// <summary>
        /// 第一次进入该章节的标志 
        /// false:第一次进入该章节 true：不是第一次进入该章节
        /// </summary>
        public bool IsFirstEnterThisChapter { get; set; }
        /// <summary>
        /// 判断玩家是否开启无墨水状态
        /// False ：还没有 true ：开启了，没有墨水
        /// </summary>
        public bool IsNoInkState = false;

        /// <summary>
        /// 清空所有的打点缓存。
        /// </summary>
        public void CleanGetLineInput()
        {
            // Leaves the list null, not empty; nothing can add points until ResetParam creates a
            // new list.
            this.CurSlicePoints2D = null;
        }

        /// <summary>
        /// 统计失败次数
        /// </summary>
        public void AddFailTimes(int chapter)
        {
            if (!this._mFailTimesBuffer.ContainsKey(chapter))
            {
                this._mFailTimesBuffer.Add(chapter, 0);
            }
            // A chapter's first failure is stored as 1, since its entry starts at 0 and is then
            // incremented.
            this._mFailTimesBuffer[chapter]++;
        }

        /// <summary>
        /// 获取当前关卡的失败次数
        /// </summary>
        /// <returns></returns>
        public int GetCurrentChapterFailTimes(int chapter)
        {
            int times = 0;
            // An unseen chapter reads as 0, and a zero entry is also added for it.
            if (this.CheckFailKeyError(chapter))
            {
                times = this._mFailTimesBuffer[chapter];
            }
            return times;
        }

        /// <summary>
        /// 检查当前章节的失败次数是否超过上限
        /// </summary>
        /// <returns></returns>
        public bool IsFailOverTimes(int chapter)
        {
            bool canOverTimes = false;
            if (this.CheckFailKeyError(chapter))
            {
                // The notice limit is 2: after AddFailTimes(5) is called twice, IsFailOverTimes(5)
                // returns true.
                canOverTimes = this._mFailTimesBuffer[chapter] >= this._mFailNoticeTimes;
            }
            return canOverTimes;
        }

        /// <summary>
        /// 重置当前章节的失败次数
        /// </summary>
        public void ResetFailTimesWithChapter(int chapter)
        {
            // A chapter with no entry still ends up at 0, because CheckFailKeyError inserts one.
            if (this.CheckFailKeyError(chapter))
            {
                this._mFailTimesBuffer[chapter] = 0;
            }
        }

        /// <summary>
        /// 检查错误的key，并添加
        /// </summary>
        /// <param name="chapter"></param>
        /// <returns></returns>
        private bool CheckFailKeyError(int chapter)
        {
            // True means the key already existed. A missing key is inserted with 0 and false is
            // returned, so callers skip the lookup.
            bool isRight = true;
            if (!this._mFailTimesBuffer.ContainsKey(chapter))
            {
                this._mFailTimesBuffer.Add(chapter, 0);
                isRight = false;
            }
            return isRight;
        }

        /// <summary>
        /// 重置失败次数
        /// </summary>
        public void ResetFailTimes()
        {
            this._mFailTimesBuffer.Clear();
        }

        /// <summary>
        /// 记录游戏开始时间    CustomPhysicsGun 开局
        /// </summary>
        private float _startTime = 0;

        /// <summary>
        /// 记录游戏结束时间    StateBase 的过关结束
        /// </summary>
        private float _endTime = 0;


        public float CostTime
        {
            get
            {
                // Clamped at 0, so an end time older than the latest start gives 0. A start of
                // 10.0 s and an end of 12.5 s give 2.5.
                return Mathf.Max(0, this._endTime - this._startTime);
            }
        }

        public void StartTimeStatus()
        {
            // Time.time is scaled game time in seconds, so it does not advance while timeScale is
            // 0.
            this._startTime = Time.time;
        }

        public void FinishTimeStatus()
        {
            this._endTime = Time.time;
        }

    }
}
