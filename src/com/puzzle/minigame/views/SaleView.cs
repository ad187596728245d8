/*
 * Shows the sale offer screen. Opening it is reported to StatisticsTools and the gold texts are
 * refreshed. The back button closes the screen and opens the main view. The free button records a
 * subscribe click and starts the VipweeklyOld subscription through SubscriptionSystem.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.model;
using com.puzzle.minigame.manager;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace com.puzzle.minigame.views
{
    public class SaleView : BaseView<SaleView>
    {
        public override ViewType View => ViewType.SaleView;

        public override void OnDestroyInstance()
        {
        }

        public override void OnCreateInstance()
        {
        }

        protected override void InitView()
        {
            StatisticsTools.instance.OnOpenView(ViewType.SaleView);
            PopView();

            // UI is located by scene object name, so renaming SaleView_ui or its BackGround child
            // breaks every lookup below.
            Transform trans = GameObject.Find("SaleView_ui/BackGround").transform;
            Button slBtn = trans.Find("BackButton").GetComponent<Button>();
            //关闭按钮
            slBtn.onClick.AddListener(() =>
            {
                CloseView();
                CSharpSingletion<EventManager>.Instance.OpenView(ViewType.MainView);

            });

            trans.Find("FreeButton").GetComponent<Button>().onClick.AddListener(OnClickFreeButton);
            GoldBtn.UpdateTexts();
        }

        /// <summary>
        /// Opens the privacy policy page through Application.OpenURL.
        /// </summary>
        private void OpenPolicyFunction()
        {
            Application.OpenURL("https://policy.example/v1/privacy");
        }

        private void OnClickFreeButton()
        {
            StatisticsTools.instance.OnButtonClick(ButtonType.Subscribe);

            CSharpSingletion<SubscriptionSystem>.Instance.Subscripe(E_subscriptionType.VipweeklyOld);
        }

        /// <summary>
        /// When Adaptation.screenPer is 2, shrinks the sale text background to 80% and moves
        /// test_Button down 10 units from its current local position.
        /// </summary>
        private void AdaptScaleFunction()
        {
            if (Adaptation.screenPer == 2)
            {
                GameObject.Find("SaleView_ui/BackGround").transform.Find("SaleTextBackGround").transform.localScale = new Vector3(0.8f, 0.8f, 1);
                GameObject.Find("SaleView_ui/BackGround").transform.Find("test_Button").transform.localPosition = new Vector3(GameObject.Find("SaleView_ui/BackGround").transform.Find("test_Button").transform.localPosition.x, GameObject.Find("SaleView_ui/BackGround").transform.Find("test_Button").transform.localPosition.y - 10, 0);

            }
        }
    }
}
