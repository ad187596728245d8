/*
 * Describes one inspector-editable store product: its Unity IAP product ID and type, plus a Cost
 * string that Unity does not serialize because it is a property.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace ConfigSettings
{
    [System.Serializable]
    public class ProductInfoSetting 
    {
        [SerializeField]
        public string productID;

        [SerializeField]
        public ProductType type;

        public string Cost { get; set; }
    }
}
