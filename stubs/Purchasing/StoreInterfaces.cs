// Stand-in for Unity IAP's store interfaces, event arguments and reasons (UnityEngine.Purchasing).
using System;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreController
    {
    }

    public interface IExtensionProvider
    {
    }

    /// <summary>
    /// Registered with CodelessIAPStoreListener.AddListener; gets the initialization and every
    /// purchase result.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }
}
