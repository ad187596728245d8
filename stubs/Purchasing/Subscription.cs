// Stand-in for Unity IAP's SubscriptionManager/SubscriptionInfo: a product is subscribed only if it has a receipt.
using System;

namespace UnityEngine.Purchasing
{
    public enum Result
    {
        True,
        False,
        Unsupported
    }

    public class SubscriptionInfo
    {
        private readonly bool m_subscribed;

        public SubscriptionInfo(bool subscribed)
        {
            m_subscribed = subscribed;
        }

        public Result isSubscribed()
        {
            return m_subscribed ? Result.True : Result.False;
        }
    }

    public class SubscriptionManager
    {
        private readonly Product m_product;

        public SubscriptionManager(Product product, string introOfferJson)
        {
            m_product = product;
        }

        public SubscriptionInfo getSubscriptionInfo()
        {
            // Subscribed means just having a receipt; Unity IAP parses the receipt's expiry
            // instead.
            return new SubscriptionInfo(m_product.hasReceipt);
        }
    }
}
