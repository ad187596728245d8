using System;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.controllers;
using com.puzzle.minigame.framework;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.Models;
using UnityEngine;
using UnityEngine.Purchasing;

namespace com.puzzle.minigame.manager
{
    /// <summary>
    /// The game's side of the store. InitPurchase registers the purchase result handler and listens
    /// to the store; PurchaseInitCallback is raised once the store is ready. Subscripe buys the store product keyed to a subscription type
    /// in SubscriptionData, and its result comes back as NewEventManager.OnSubscripeSuccess or
    /// OnSubscripeFaild with that type.
    /// </summary>
    public class SubscriptionSystem : CSharpSingletion<SubscriptionSystem>, IStoreListener
    {
        /// <summary>
        /// The subscription plans that make a player VIP.
        /// </summary>
        private static readonly E_subscriptionType[] VipTypes =
        {
            E_subscriptionType.Vipweek,
            E_subscriptionType.VipMonth,
            E_subscriptionType.Vipyear,
            E_subscriptionType.VipweeklyOld
        };

        public event Action PurchaseInitCallback;

        public void InitPurchase()
        {
            new HappyCatPurchaseResultHandler().RegistEvent();

            // Answers with OnInitialized at once when the store is already up.
            CodelessIAPStoreListener.Instance.AddListener(this);
        }

        /// <summary>
        /// Starts the purchase of the product keyed to type. A type without a key fails at once.
        /// </summary>
        public void Subscripe(E_subscriptionType type)
        {
            string key = Model<SubscriptionData>.Instance.GetSubscritionName(type);
            if (string.IsNullOrEmpty(key))
            {
                DebugTools.LogError("[SubscriptionSystem] no product for " + type);
                NewEventManager.OnSubscripeFaild(type, null, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            CodelessIAPStoreListener.Instance.InitiatePurchase(key);
        }

        /// <summary>
        /// Asks the store whether any VIP plan is subscribed.
        /// </summary>
        public bool CheckVip()
        {
            foreach (var type in VipTypes)
            {
                if (CheckSubscription(type))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whether the store holds the product of that type: a receipt for a one-off purchase, an
        /// active subscription for a VIP plan.
        /// </summary>
        public bool CheckSubscription(E_subscriptionType type)
        {
            string key = Model<SubscriptionData>.Instance.GetSubscritionName(type);
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            Product product = CodelessIAPStoreListener.Instance.GetProduct(key);
            if (null == product || !product.hasReceipt)
            {
                return false;
            }
            if (Array.IndexOf(VipTypes, type) < 0)
            {
                return true;
            }
            SubscriptionInfo info = RestoreIAP.GetSubscriptionManager(product);
            return null != info && info.isSubscribed() == Result.True;
        }

        /// <summary>
        /// The type keyed to the product's catalog id; None without a product.
        /// </summary>
        private static E_subscriptionType GetSubscriptionType(Product product)
        {
            return Model<SubscriptionData>.Instance.GetSubscriptionType(null == product ? null : product.definition.id);
        }

        private void RaiseInitCallback()
        {
            if (null != PurchaseInitCallback)
            {
                PurchaseInitCallback();
            }
        }

        #region IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            RaiseInitCallback();
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            NewEventManager.OnSubscripeSuccess(GetSubscriptionType(e.purchasedProduct), e.purchasedProduct);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            NewEventManager.OnSubscripeFaild(GetSubscriptionType(product), product, failureReason);
        }

        #endregion
    }
}
