/*
 * Runs the game's main menu screen. InitView finds buttons under the scene object "MainView_ui"
 * and wires each to a handler. Most handlers call CloseView and then ask EventManager to open
 * another view; a few open a view without closing this one. The IsLaunch flag lets the first open
 * try the login bonus and subscription pop-ups, and it stays set until the bonus turns out to be
 * unavailable or its view closes. Static NewEventManager events are subscribed in OnCreateInstance
 * and removed in OnDestroyInstance. Update opens a quit dialog when Escape is pressed.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.controllers;
using com.puzzle.minigame.framework.controller;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace com.puzzle.minigame.views
{
    public class MainView : BaseView<MainView>
    {
        private Button _startButton;
        private Button _chapterButton;
   
        private Button _dressingButton;
        private Button _hotButton;
        private GameObject _settingBtn;

        private Button _challengeBtn;
        private Button _giftBtn;
        private Button _giftGetBtn;
        private Button _giftAdBtn;
        public override ViewType View { get { return ViewType.MainView; } }
        /// <summary>
        /// Incremented at each InitView call; from the second call on, EnterMainViewTwice runs.
        /// </summary>
        public int EnterMainViewTimes { get; set; }

        /// <summary>
        /// Set from outside this class; read by InitView, TryOpenLoginBonus, OnCloseLoginBonusView
        /// and EnterLastChapterByLoginBonus.
        /// </summary>
        public bool IsLaunch { get; set; }

        /// <summary>
        /// Undoes both subscriptions made in OnCreateInstance, so the static events stop calling
        /// into this instance once it is destroyed.
        /// </summary>
        public override void OnDestroyInstance()
        {
            NewEventManager.JumbToNextLevelEvent -= EnterLastGoChapter;
            NewEventManager.CloseLoginBonusEvent -= OnCloseLoginBonusView;

        }
        /// <summary>
        /// For VIP users the "Hot" button's ImageSwitch shows the VIP state and the button is
        /// disabled, so CallSaleFunction cannot be reached from it. Returns early while the view is
        /// closed or the child is missing.
        /// </summary>
        public void UpdateVipButtonState()
        {
            if (!isOpenView)
                return;

            Transform SaleBtn = ViewRoot.transform.Find("Hot");
            if (SaleBtn == null)
                return;

            bool isViped = Model<MyUserData>.Instance.IsVip;
            var imageSwitch = SaleBtn.GetComponent<ImageSwitch>();
            imageSwitch.UpdateState(isViped);
            var button = SaleBtn.GetComponent<Button>();
            button.enabled = !isViped;
        }

        protected override void InitView()
        {
           

            // The login bonus check answers through a callback, while the subscription view is
            // requested right away in the same frame.
            if (IsLaunch)
            {
                TryOpenLoginBonus();
                TryOpenSubscription();
            }
            EnterMainViewTimes++;
            if (EnterMainViewTimes > 1)
            {
                EnterMainViewTwice();
            }

            // Children are found by name, so a renamed child makes Find return null and the
            // following GetComponent call throw.
            var root = GameObject.Find("MainView_ui").transform;


            // The coroutine is started by its name as a string, so renaming Animation_Do breaks
            // this call without a compile error.
            StartCoroutine("Animation_Do");

            _startButton = root.Find("Begin_Game").GetComponent<Button>();
            _startButton.onClick.AddListener(EnterGame);
            _chapterButton = root.Find("Chapter").GetComponent<Button>();
            _chapterButton.onClick.AddListener(ChooseChapter);

            _dressingButton = root.Find("Dressing").GetComponent<Button>();
            _dressingButton.onClick.AddListener(CallDressFunction);
            _hotButton = root.Find("Hot").GetComponent<Button>();
            _hotButton.onClick.AddListener(CallSaleFunction);
            _settingBtn = root.Find("Setting").gameObject;
            _settingBtn.GetComponentInChildren<Button>().onClick.AddListener(CallSettingFunction);
            _challengeBtn = root.Find("ChallengeBtn").GetComponent<Button>();
            _challengeBtn.onClick.AddListener(DailyChallengeModelFunction);
            _giftAdBtn = root.Find("GiftPopUp/DoubleButton").GetComponent<Button>();
            _giftAdBtn.onClick.AddListener(() => { return; });


            // Logs the open with the current login day count before switching to the bonus view;
            // OnCloseLoginBonusView later logs the matching close.
            Button _LoginBonusBtn = root.Find("LoginBonusBtn").GetComponent<Button>();
            _LoginBonusBtn.onClick.AddListener(() =>
            {
                MonoSingleton<StatisticsTools>.instance.OnHandleLoginBonusGA(E_LoginBonusGAType.openFormMain, CSharpSingletion<LoginBonusController>.Instance.GetLoginDays());
                OpenLoginBonusView();
            });

            Button _LeaderboardBtn = root.Find("LeaderboardBtn").GetComponent<Button>();
            _LeaderboardBtn.onClick.AddListener(OpenLeaderboard);

            Button _SignBtn = root.Find("SignBtn").GetComponent<Button>();
            _SignBtn.onClick.AddListener(PopSign);

            UpdateShownInfos();

            // Calls AdaptScaleFunction by name half a second after setup rather than straight
            // away.
            Invoke("AdaptScaleFunction", 0.5f);

            // Runs after the buttons are wired, so the "Hot" button reflects the current VIP state
            // as soon as the view opens.
            UpdateVipButtonState();
        }

        private static UnityAction newSkinAction;

        /// <summary>
        /// JumbToNextLevelEvent goes straight to EnterLastGoChapter, so raising it closes this view
        /// and opens the cutting game.
        /// </summary>
        public override void OnCreateInstance()
        {
            base.OnCreateInstance();
            NewEventManager.JumbToNextLevelEvent += EnterLastGoChapter;
            NewEventManager.CloseLoginBonusEvent += OnCloseLoginBonusView;
        }

        



        public void UpdateShownInfos()
        {
            GoldBtn.UpdateTexts();
            Utils.CheckBuySkinRedPoint();
        }

        /// <summary>
        /// Opens DailyGiftView without calling CloseView first, unlike the handlers that change
        /// screens.
        /// </summary>
        public void PopSign()
        {

            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.DailyGiftView);
        }

        private void EnterMainViewTwice()
        {
        }
    

        #region 检测安卓返回键盘事件，弹出退出游戏窗口
        /// <summary>
        /// Escape is the Android back key; the Windows editor is also accepted, so the dialog can
        /// be triggered there.
        /// </summary>
        private void Update()
        {
            if (!isOpenView)
                return;

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    OpenExitView();
                }
            }
        }
        private void OpenExitView()
        {
            // Listeners are added each time the quit dialog opens, after the previous ones are
            // removed, so repeated back presses leave one handler on each button.
            transform.Find("MainView_ui").Find("QuitView").gameObject.SetActive(true);
            // GameObject.Find only returns active objects, so QuitView has to be activated above
            // before these buttons can be found.
            GameObject.Find("YesButton").gameObject.GetComponent<Button>().onClick.RemoveListener(QuitFunction);
            GameObject.Find("YesButton").gameObject.GetComponent<Button>().onClick.AddListener(QuitFunction);
            GameObject.Find("NoButton").gameObject.GetComponent<Button>().onClick.RemoveListener(ReturnMainFunction);
            GameObject.Find("NoButton").gameObject.GetComponent<Button>().onClick.AddListener(ReturnMainFunction);
        }
        private void QuitFunction()
        {
            Application.Quit();
        }
        private void ReturnMainFunction()
        {
            // Only hides the dialog; its button listeners stay attached until the next
            // OpenExitView replaces them.
            transform.Find("MainView_ui").Find("QuitView").gameObject.SetActive(false);
        }
        #endregion

        /// <summary>
        /// 动画逻辑处理
        /// </summary>
        private IEnumerator Animation_Do()
        {
            // Waits 0.1 seconds before looking up and playing the logo animation.
            yield return new WaitForSeconds(0.1f);
            GameObject.Find("MainView_ui").transform.Find("Logo-Animation").GetComponent<UGUIAnimation>().Play(true);
        }

        private void EnterGame()
        {
            EnterLastGoChapter();
        }
        /// <summary>
        /// Clears isChallenge so the cutting game is entered as a non-challenge run;
        /// DailyChallengeModelFunction sets the same flag to true.
        /// </summary>
        private void EnterLastGoChapter()
        {
            Model<MyUserData>.Instance.isChallenge = false;
            CloseView();
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.CuttingGame);
        }

        private void EnterLastChapterByLoginBonus()
        {
            // The StartFormMain event is logged only when the view was not opened at launch.
            if(IsLaunch == false)
                MonoSingleton<StatisticsTools>.instance.OnHandleLoginBonusGA(E_LoginBonusGAType.StartFormMain, CSharpSingletion<LoginBonusController>.Instance.GetLoginDays());
            EnterLastGoChapter();

        }

        private void ChooseChapter()
        {
            CloseView();
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.ChooseChapter);
        }
        private void ChallengeModelFunction()
        {
            CloseView();
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.ChallengeView);
           
        }
        /// <summary>
        /// 每日挑战
        /// </summary>
        private void DailyChallengeModelFunction()
        {
            // The flag is set before the view switch so that it already holds when
            // DailyChallengeView opens; the click is then logged.
            Model<MyUserData>.Instance.isChallenge = true;
            
            CloseView();
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.DailyChallengeView);
            MonoSingleton<StatisticsTools>.instance.OnHandleDailyChallengeGA(DailyChallengeEnterType.@click);

        }

        private void CallSettingFunction()
        {
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.SettingView);
        }
        private void CallDressFunction()
        {
            CloseView();
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.DressingView);
        }


        private void CallSaleFunction()
        {
            // The "Hot" button records itself as the source position on SubscriptionView before
            // opening it, and the matching show event is logged with value 0.0f.
            if (Model<MyUserData>.Instance.IsVip == false)
            {
                BaseView<SubscriptionView>.instance.subViewPostionType = SubViewPostionType.vipbutton;
                CSharpSingletion<EventManager>.Instance.OpenView(ViewType.SubscriptionView);
                MonoSingleton<StatisticsTools>.instance.OnHandleSubscriptionViewGA(SubViewType.sub1, SubViewOperationType.show, SubViewPostionType.vipbutton, 0.0f);
            }
        }

        /// <summary>
        /// The check is asynchronous. If no bonus can be collected, IsLaunch is cleared at once;
        /// otherwise it stays true until OnCloseLoginBonusView runs.
        /// </summary>
        private void TryOpenLoginBonus()
        {
            if (IsLaunch)
                CSharpSingletion<LoginBonusController>.Instance.CanGetLoginBonus((canload) =>
                {
                    if (canload)
                        OpenLoginBonusView();
                    else
                        IsLaunch = false;
                });
        }
        public void OpenLoginBonusView()
        {
            CloseView();
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.LoginBonusView);
        }

        /// <summary>
        /// A close that follows the launch pop-up only clears IsLaunch; a close of a view the user
        /// opened from the menu logs closeFormMain with the login day count.
        /// </summary>
        private void OnCloseLoginBonusView()
        {
            if (IsLaunch)
            {
                IsLaunch = false;
            }
            else
            {
                MonoSingleton<StatisticsTools>.instance.OnHandleLoginBonusGA(E_LoginBonusGAType.closeFormMain, CSharpSingletion<LoginBonusController>.Instance.GetLoginDays());
            }
        }

        private void AdaptScaleFunction()
        {
            // Only when Adaptation.screenPer equals 2, the gift pop-up message is stretched to 1.4
            // times its width and keeps its height.
            if (Adaptation.screenPer == 2)
            {
                GameObject.Find("MainView_ui").transform.Find("GiftPopUp/PopUpMessage").transform.localScale = new Vector3(1.4f, 1f, 1f);
            }
        }

        private void TryOpenSubscription()
        {
         // Shown only to users who are neither VIP nor unlocked.
         if(Model<MyUserData>.Instance.IsVip == false && Model<MyUserData>.Instance.IsUnlockUser == false)
			{
				CSharpSingletion<EventManager>.Instance.OpenView(ViewType.SubscriptionView);
			}
        }

        /// <summary>
        /// 排行榜
        /// </summary>
        private void OpenLeaderboard()
        {
            // Initialisation and authorisation are repeated on every tap of the leaderboard
            // button.
            GPTool.InitGPServer();
            GPTool.Authorization(OnAuthorized);
        }

        private void OnAuthorized(bool success)
        {
            // On a failed authorisation nothing further happens and the user gets no message.
            if (success)
            {
                UploadScore();
            }
        }

        private void UploadScore()
        {
            // Submits the player's UserGoChapterIndex as the score. The leaderboard is shown only
            // after the upload succeeds; a failed upload shows nothing.
            GPTool.UploadScore(Model<MyUserData>.Instance.UserGoChapterIndex, "YOUR_LEADERBOARD_ID",(success) =>
                {
                if (success)
                    {
                        ShowLeaderboard();
                    }
                });
        }

        private void ShowLeaderboard()
        {
            GPTool.ShowLeaderboard();
        }
    }
}
