using com.puzzle.minigame.Models;
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace com.puzzle.minigame.manager
{
    /// <summary>
    /// Static event hub. Each field starts as an empty delegate, so it can be invoked without a
    /// null check. Subscribe with +=, because assigning with = replaces every other listener.
    /// </summary>
    class NewEventManager
    {
        /// <summary>
        /// 打开商店事件
        /// </summary>
        public static Action OnOpenShopEvent = () => { };

        /// <summary>
        /// 关闭商店事件
        /// </summary>
        public static Action OnCloseShopEvent = () => { };

        /// <summary>
        /// 监听购买金币按钮触发事件
        /// </summary>
        public static Action OnClickBuyCoinEvent = () => { };

        /// <summary>
        /// 购买金币结果事件
        /// </summary>
        public static Action<bool> OnBuyCoinEvent = (isSuccess) => { };

        /// <summary>
        /// 改变次数
        /// </summary>
        public static Action OnCountChangeEvent = () => { };

        /// <summary>
        /// 关闭每日签到
        /// </summary>
        public static Action CloseLoginBonusEvent = () => { };

        /// <summary>
        /// 翻倍金币事件
        /// </summary>
        public static Action<int> DoubleCoinEvent = (id) => { };

        /// <summary>
        /// 跳转下一关事件
        /// </summary>
        public static Action JumbToNextLevelEvent = () => { };

        /// <summary>
        /// 关闭下一关界面事件
        /// </summary>
        public static Action CloseNextLevelEvent = () => { };

        /// <summary>
        /// 广告获取成功事件
        /// </summary>
        public static Action OnADReady = () => { };

        /// <summary>
        /// 广告关闭事件
        /// </summary>
        public static Action OnCloseAD = () => { };

        /// <summary>
        /// 广告获取失败事件
        /// </summary>
        public static Action OnADError = () => { };

        /// <summary>
        /// 关闭每日挑战事件
        /// </summary>
        public static Action OnCloseDailyEvent = () => { };

        /// <summary>
        /// 获取刀槽类型
        /// </summary>
        public static Action<E_collisionType, Vector3> OnGetTarget = (E_collisionType, Vector3) => { };

        /// <summary>
        /// 选中当前点击的订阅时长
        /// </summary>
        public static Action<int> CommitSubcriptionType = (id) => { };

        /// <summary>
        /// 用户没选订阅时长直接跳过
        /// </summary>
        public static Action CommitNoSubsription = () => { };

        /// <summary>
        /// 打开订阅窗口
        /// </summary>
        public static Action OpenSubcsription = () => { };

        /// <summary>
        /// 订阅成功调用
        /// </summary>
        public static Action<E_subscriptionType, Product> OnSubscripeSuccess = (E_subscriptionType, Product) => { };

        /// <summary>
        /// 订阅失败调用
        /// </summary>
        public static Action<E_subscriptionType, Product, PurchaseFailureReason> OnSubscripeFaild = (E_subscriptionType, Product, PurchaseFailureReason) => { };

        /// <summary>
        /// 恢复购买结果
        /// </summary>
        public static Action<bool> OnRestoreEvent = (bool success) => { };
    }
}
