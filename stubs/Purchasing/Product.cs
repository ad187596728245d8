// Stand-in for Unity IAP (UnityEngine.Purchasing): the store's products, built from the product catalog.
using System;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }

        public ProductMetadata(string currencyCode, decimal price)
        {
            isoCurrencyCode = currencyCode;
            localizedPrice = price;
        }
    }

    /// <summary>
    /// A product of the billing stand-in. It has no receipt until a test approves a purchase of it.
    /// </summary>
    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool hasReceipt { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }
}
