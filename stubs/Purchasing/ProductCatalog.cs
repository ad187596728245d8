// Stand-in for Unity IAP's ProductCatalog: reads Resources/IAPProductCatalog.json from the output folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public class ProductCatalogItem
    {
        public string id;
        public string type;
        /// <summary>The price as plain text, e.g. "0.99" (a "us$" prefix is allowed).</summary>
        public string pricingTemplateID = string.Empty;

        internal decimal Price
        {
            get
            {
                decimal price;
                string text = (pricingTemplateID ?? string.Empty).TrimStart('u', 's', '$');
                decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out price);
                return price;
            }
        }
    }

    public class ProductCatalog
    {
        [JsonProperty("products")]
        private List<ProductCatalogItem> m_products = new List<ProductCatalogItem>();

        public ICollection<ProductCatalogItem> allProducts
        {
            get { return m_products; }
        }

        /// <summary>
        /// The catalog file of the output folder; an empty catalog when the file is missing.
        /// </summary>
        public static ProductCatalog LoadDefaultCatalog()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "IAPProductCatalog.json");
            if (!File.Exists(path))
            {
                return new ProductCatalog();
            }
            var catalog = JsonConvert.DeserializeObject<ProductCatalog>(File.ReadAllText(path));
            if (catalog == null)
            {
                return new ProductCatalog();
            }
            if (catalog.m_products == null)
            {
                catalog.m_products = new List<ProductCatalogItem>();
            }
            return catalog;
        }
    }
}
