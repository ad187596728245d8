/*
 * Holds the shop coin amounts edited in the inspector. These are the free coins for two views, the
 * daily gift size and its interval, and the price to unlock a chapter.
 */
using System;
using UnityEngine;
namespace  ConfigSettings
{ 
    [System.Serializable]
    public class ShopSetting
    {
        [SerializeField]
        [TooltipAttribute("shopView的免费金币领取数量")]
        public int ShopViewFreeCoin = 100;

        [SerializeField]
        [TooltipAttribute("dressingView的免费金币领取数量")]
        public int DressingViewFreeCoin = 100;

        [SerializeField]
        [TooltipAttribute("每日金币领取数量")]
        public int DailyGiftCoin = 100;

        /// <summary>
        /// The default of 3600 seconds is one hour between daily gifts.
        /// </summary>
        [SerializeField]
        [TooltipAttribute("每日金币领取间隔秒数")]
        public int DailyGiftSecondDelay = 3600;

        [SerializeField]
        [TooltipAttribute("解锁章节价格")]
        public int UnlockChapterCoin = 2000;

        /// <summary>
        /// The empty body leaves the values unchanged.
        /// </summary>
        public void Init() {
        }

    }
}
