// Stand-in for the maker's IAP restore helper: subscription info of a product from the billing stand-in.
using System;
using UnityEngine.Purchasing;

public static class RestoreIAP
{
    /// <summary>
    /// Null for a null product; otherwise its SubscriptionInfo (subscribed only if it has a receipt).
    /// </summary>
    public static SubscriptionInfo GetSubscriptionManager(Product product)
    {
        if (product == null)
        {
            return null;
        }
        return new SubscriptionManager(product, null).getSubscriptionInfo();
    }
}
