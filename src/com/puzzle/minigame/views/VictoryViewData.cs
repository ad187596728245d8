/*
 * Holds the victory screen's shared state as a Model singleton: lottery counters and flags, the
 * bonus drawn and the one granted, and the chapter and star score shown. ResetParam readies the
 * flags for a new victory. SavePlayerCurrentStar records the current star score for the cleared
 * chapter and shows it.
 */
using com.puzzle.minigame.constants;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.model;
using com.puzzle.minigame.Models;
using UnityEngine;
using EventManager = com.puzzle.minigame.manager.EventManager;

namespace com.puzzle.minigame.views
{
    public class VictoryViewData:Model<VictoryViewData>
    {

        public int FreeLotteryTimes;
        public int GodLotteryTimes;
        /// <summary>
        /// Seconds. The lottery controller uses it as the slow-down delay of the spin and as the
        /// pause before the prize is granted.
        /// </summary>
        public const float LotteryFinalMakeSureTime=1f;
        public int VictoryViewShowType;
        /// <summary>
        /// Seconds given to a time-limited skin when GetSkin receives 0; 7200 is 2 hours.
        /// </summary>
        public const int TimeLimitedSkinDefaultCountdown = 7200;

        public int LastUserCleanChapterIndex {get;set;}  
        public int CurLevelStarToShow;
        public bool HasWatchRv;
        public bool IsFirstVictory;

        //防止重复抽签
        public bool CanLottery;
        

        public GameItem.BasicGameItemsData LastLotteryBonus; //避免重复生成,且避免 切换抽奖样式时候重复生成抽奖
        public GameItem.BasicGameItemsData CurBonus;

        public void ResetParam()
        {
            LastLotteryBonus = null;
            CanLottery = true;
            HasWatchRv = false;
            IsFirstVictory = false;
        }

        /**
        * 保存当前分数
        */
        public void SavePlayerCurrentStar(string curVictoryNode)
        {
            // The score goes into the challenge or the normal records, chosen by isChallenge,
            // under LastUserCleanChapterIndex, which must already be set. It works on the shared
            // Instance, not on this object.
            int finalScore= Utils.GetNowStar();
            Model<VictoryViewData>.Instance.CurLevelStarToShow =finalScore; //胜利章节记录显示的分数
            
            if(Model<MyUserData>.Instance.isChallenge)
                Model<MyUserData>.Instance.UpdateChallengeStar(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex,finalScore);
            else
                Model<MyUserData>.Instance.UpdateStar(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex,finalScore);
            VictoryView.instance.SetStar(Model<VictoryViewData>.Instance.CurLevelStarToShow,curVictoryNode);  //设置显示界面分数
        }
     
    }
}
