/*
 * Groups the ad tuning values edited in the Unity inspector. These are win and loss counts per
 * level band before an interstitial is shown, and the levels from which native, banner and
 * interstitial ads start. They also cover cooldowns in seconds, the reload delay after a failed
 * load, and toggles for interstitials on returning home. Nothing in this class reads the values,
 * and Init does nothing.
 */
using UnityEngine;
namespace ConfigSettings
{
    [System.Serializable]
    public class AdSetting
    {
        /// <summary>
        /// Without an initializer, these first three counts are 0 on a new instance until set in
        /// the inspector.
        /// </summary>
        [TooltipAttribute("在0-10关 胜利 多少次后显示插屏广告")]
        [SerializeField]
        public int Victory_ShowInter_Stage_0_10;

        [TooltipAttribute("在0_10关 失败 多少次后显示插屏广告")]
        [SerializeField]
        public int Fail_ShowInter_Stage_0_10;
        [TooltipAttribute("在10-20关 失败 多少次后显示插屏广告")]
        [SerializeField]
        public int Fail_ShowInter_Stage_10_20;

        [SerializeField]
        [TooltipAttribute("加载失败时重新等待多少秒重新加载")]
        public float ReloadTimeWhenLoadFail = 30;

        [SerializeField]
        [TooltipAttribute("到达多少关时(以1为第一关),开始显示native广告")]
        public int ShowNativeAfterLevel = 10;

        [SerializeField]
        [TooltipAttribute("到达多少关时(以1为第一关),开始显示Banner广告")]
        public int ShowBannerAfterLevel = 5;

        [SerializeField]
        [TooltipAttribute("到达多少关时(以1为第一关),开始显示插屏广告")]
        public int ShowInterstitialAfterLevel = 5;



        [TooltipAttribute("在10-20关 胜利 多少次后显示插屏广告")]
        [SerializeField]
        public int Victory_ShowInter_Stage_10_20 = 5;

        [TooltipAttribute("在20+ 关 胜利 多少次后显示插屏广告")]
        [SerializeField]
        public int Victory_ShowInter_Stage_20_Infinity = 3;

 

      

        [TooltipAttribute("在20+ 关 失败 多少次后显示插屏广告")]
        [SerializeField]
        public int Fail_ShowInter_Stage_20_Infinity = 3;

      

        /// <summary>
        /// This is the minimum number of seconds between two interstitials.
        /// </summary>
        [Header("CD")]
        [TooltipAttribute("Interstitial显示间隔")]
        [SerializeField]
        public int InterstitialShowTimeLimit = 25;

        /// <summary>
        /// This blocks interstitials for that many seconds after a rewarded ad loads.
        /// </summary>
        [TooltipAttribute("加载Reward后多少秒不能看插屏")]
        [SerializeField]
        public int ShowInterAfterReward = 30;
 
  

        [SerializeField]
        [TooltipAttribute("加载广告最小间隔时间")]
        public int MinLoadTimeDelay = 3;

        [SerializeField]
        [TooltipAttribute("返回HOME界面显示插屏广告")]
        public bool InterHome = true;

        [SerializeField]
        [TooltipAttribute("返回HOME界面显示插屏广告")]
        public bool InterBack = true;

        /// <summary>
        /// This field has no SerializeField attribute, but Unity still serializes it because it is
        /// public.
        /// </summary>
        public float AdBreakTime = 0.3f;

        /// <summary>
        /// The empty body leaves every value as configured.
        /// </summary>
        public void Init()
        {
        }
    }
}
