/*
 * Builds the settings screen. It has sound and music toggles bound to AudioManager and a language
 * panel that switches between English, Portuguese and Spanish through LanguageManager. It also has
 * purchase buttons for the super bundle and for ad removal, which start subscriptions and raise
 * the purchase and ad pause flags on AdTools. Owned purchases are shown by activating mask
 * objects, and closing the screen resets Time.timeScale to 1.
 */
using Assets.SimpleLocalization;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.model;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.Models;
using UnityEngine.UI;
using UnityEngine;

namespace com.puzzle.minigame.views
{
    public class SettingView : BaseView<SettingView>
    {
        public override ViewType View => ViewType.SettingView;
        public override void OnDestroyInstance()
        {
        }
        public override void OnCreateInstance()
        {

        }

        /// <summary>
        /// Refreshes the gold display and the version label from the loaded config.
        /// </summary>
        void UpdateText()
        {
            GoldBtn.UpdateTexts();
            FindFirst("versionText").GetComponent<Text>().text = ConfigSettings.Configs.instance.CatVersion + "";
        }

        /// <summary>
        /// Resets the time scale before the base close, so the game is not left at a stopped time
        /// scale once settings is dismissed.
        /// </summary>
        public override void CloseView()
        {
            Time.timeScale = 1;
            base.CloseView();
        }


        protected override void InitView()
        {

            PopView();
            Button closeButton = FindFirst("Back").GetComponent<Button>();
            closeButton.onClick.AddListener(CloseView);
            //音效面板
            FindFirst("Sounds").GetComponent<Toggle>().isOn = AudioManager.instance.UseSounds;
            // Added after isOn is set, so the initial value is not written back to AudioManager.
            FindFirst("Sounds").GetComponent<Toggle>().onValueChanged.AddListener(b =>
            {
                AudioManager.instance.UseSounds = b;

            });
            //音乐面板
            FindFirst("Music").GetComponent<Toggle>().isOn = AudioManager.instance.UseMusic;
            FindFirst("Music").GetComponent<Toggle>().onValueChanged.AddListener(b =>
            {
                AudioManager.instance.UseMusic = b;
            });
            //语言切换
            FindFirst("Language_Btn").GetComponent<Button>().onClick.AddListener(OpenLanguageSelectView);
            //显示当前语言
            FindFirst("Language_Btn/Text").GetComponent<Text>().text = LocalizationManager.Language;
            // The language panel is a child object; opening and closing it only toggles whether it
            // is active.
            FindFirst("Language_setting/close_language_Button").GetComponent<Button>().onClick.AddListener(CloseLanguageSelectView);
            FindFirst("Language_setting/E_Button").GetComponent<Button>().GetComponent<Button>().onClick.AddListener(() =>
            {
                SetLanguage("English");
            });
            FindFirst("Language_setting/P_Button").GetComponent<Button>().GetComponent<Button>().onClick.AddListener(() =>
            {
                SetLanguage("Portuguese");
            });
            FindFirst("Language_setting/S_Button").GetComponent<Button>().GetComponent<Button>().onClick.AddListener(() =>
            {
                SetLanguage("Spanish");
            });

            // Owning the bundle masks the AdsAndSkin entry here and, through the check below, the
            // RemoveADS entry as well.
            if (Model<MyUserData>.Instance.IsBuyBundle)
            {
                FindFirst("AdsAndSkin/Mask").gameObject.SetActive(true);
                FindFirst("AdsAndSkin/Mask").gameObject.SetActive(true);
            }

            FindFirst("RemoveADS/Mask").gameObject.SetActive(Model<MyUserData>.Instance.IsRemoveAD || Model<MyUserData>.Instance.IsBuyBundle);
            UpdateText();

            // Starts the super bundle subscription, then sets both AdTools pause flags, as the
            // RemoveADS handler below also does.
            FindFirst("AdsAndSkin").GetComponent<Button>().onClick.AddListener(() =>
            {
                CSharpSingletion<SubscriptionSystem>.Instance.Subscripe(E_subscriptionType.Superbundle);

                AdTools.instance.PauseFromPurchase = true;
                AdTools.instance.PauseFromAd = true;
            });

            var removeAdButton = FindFirst("RemoveADS").GetComponent<Button>();
            // Interactivity depends only on IsRemoveAD, while the mask above also covers bundle
            // owners.
            removeAdButton.interactable = !Model<MyUserData>.Instance.IsRemoveAD;
            removeAdButton.onClick.AddListener(() =>
            {
                CSharpSingletion<SubscriptionSystem>.Instance.Subscripe(E_subscriptionType.RemoveADS);
                AdTools.instance.PauseFromPurchase = true;
                AdTools.instance.PauseFromAd = true;

            });
        }
        private void OpenLanguageSelectView()
        {
            FindFirst("Language_setting").gameObject.SetActive(true);

        }
        private void CloseLanguageSelectView()
        {
            FindFirst("Language_setting").gameObject.SetActive(false);

        }
        /// <summary>
        /// Hides the panel, then reads the label back from LocalizationManager.Language, so the
        /// button shows the language the manager reports after the switch.
        /// </summary>
        private void SetLanguage(string lan)
        {
            LanguageManager.instance.SetLocalization(lan);
            FindFirst("Language_setting").gameObject.SetActive(false);
            FindFirst("Language_Btn/Text").GetComponent<Text>().text = LocalizationManager.Language;
        }
        private void OnGUI()
        {

        }
    }
}
