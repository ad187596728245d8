/*
 * Reports whether Unity IAP's codeless store listener has finished initializing and whether the
 * subscription product is currently subscribed. SyncVip returns false with vip set to false until
 * the store is ready. Once the store is ready it returns true, and it sets vip to true only when
 * isSubscribed reports True. vip stays false for False, Unsupported, a missing product or missing
 * subscription info.
 */
using ConfigSettings;
using UnityEngine;
using UnityEngine.Purchasing;

namespace com.puzzle.minigame.model {
    public class VIP {

        public static bool IsReady() {
            return CodelessIAPStoreListener.initializationComplete;
        }

        public static bool SyncVip(out bool vip) {
            if (CodelessIAPStoreListener.Instance == null || !IsReady()) {
                vip = false;
                return false;
            }
            vip = false;
            var productVIP = Configs.instance.GetProduct(ProductType.Subscribe);
            if (productVIP != null) {
                SubscriptionInfo subinfo = RestoreIAP.GetSubscriptionManager(productVIP);
                if (subinfo != null) {
                    var intro = subinfo.isSubscribed();
                    if (intro != Result.Unsupported) {
                        if (intro == Result.True) {
                            vip = true;
                        }
                        if (intro == Result.False) {
                            vip = false;
                        }
                    }
                }
            }
            // A true return means the check ran, not that the player is VIP.
            return true;
        }
    }
}
