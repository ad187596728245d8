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
        private readonly string m_productId;
        private readonly bool m_subscribed;

        public SubscriptionInfo(string productId, bool subscribed)
        {
            m_productId = productId;
            m_subscribed = subscribed;
        }

        public string getProductId()
        {
            return m_productId;
        }

        public Result isSubscribed()
        {
            return m_subscribed ? Result.True : Result.False;
        }

        public Result isExpired()
        {
            return m_subscribed ? Result.False : Result.True;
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
            return new SubscriptionInfo(m_product.definition.id, m_product.hasReceipt);
        }
    }
}
