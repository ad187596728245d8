using System.Collections.Generic;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.tools;
using UnityEngine;
using UnityEngine.UI;

namespace com.puzzle.minigame.views
{
    /// <summary>
    /// The level list. It shows one page (a chapter of ten levels) at a time, starting at the page
    /// of the current level: one button per level, locked levels disabled, the stars of each level
    /// played, and a click plays that level. The arrows move between pages; the next arrow on the
    /// last open page brings up the unlock window, where the next page is bought with coins or
    /// opened by subscribing.
    /// Nodes: BackBtn, PageText, PageStarText, LastPageBtn, NextPageBtn, Levels with the hidden
    /// template Levels/LevelBtn (children Text, Lock, Star1..Star3), and UnlockWindow with
    /// CostText, UnlockBtn, VipBtn and CloseBtn. Level buttons are named Level1, Level2, ... after
    /// the level number.
    /// </summary>
    public class ChooseChapter : BaseView<ChooseChapter>
    {
        public override ViewType View { get { return ViewType.ChooseChapter; } }

        private int _page;
        private Transform _levels;
        private GameObject _levelTemplate;
        private List<GameObject> _levelButtons = new List<GameObject>();
        private GameObject _unlockWindow;

        private int PageCount
        {
            get { return CSVTools.getTotalPageNumber; }
        }

        protected override void InitView()
        {
            PopView();

            FindFirst("BackBtn").GetComponent<Button>().onClick.AddListener(BackToMainView);
            FindFirst("LastPageBtn").GetComponent<Button>().onClick.AddListener(() => ShowPage(_page - 1));
            FindFirst("NextPageBtn").GetComponent<Button>().onClick.AddListener(OnNextPage);

            _levels = FindFirst("Levels");
            _levelTemplate = FindFirst("Levels/LevelBtn").gameObject;
            _levelTemplate.SetActive(false);
            _levelButtons.Clear();

            _unlockWindow = FindFirst("UnlockWindow").gameObject;
            FindFirst("UnlockWindow/UnlockBtn").GetComponent<Button>().onClick.AddListener(UnlockNextPageByCoin);
            FindFirst("UnlockWindow/VipBtn").GetComponent<Button>().onClick.AddListener(UnlockBySubscription);
            FindFirst("UnlockWindow/CloseBtn").GetComponent<Button>().onClick.AddListener(() => ToggleUnlockWindow(false));

            ShowPage(Utils.ChapterIndex2PageIndex(Model<MyUserData>.Instance.UserNowChapterIndex));
        }

        /// <summary>
        /// Shows or hides the window that unlocks the page after the one shown. There is nothing to
        /// show after the last page.
        /// </summary>
        public void ToggleUnlockWindow(bool show)
        {
            if (null == _unlockWindow)
            {
                return;
            }
            if (show && _page + 1 >= PageCount)
            {
                show = false;
            }
            _unlockWindow.SetActive(show);
            if (show)
            {
                int cost = ConfigSettings.Configs.instance.shopSetting.UnlockChapterCoin;
                FindFirst("UnlockWindow/CostText").GetComponent<Text>().text = cost.ToString();
            }
        }

        /// <summary>
        /// Lists the levels of that page; the unlock window, which is about the page after the one
        /// shown, closes.
        /// </summary>
        private void ShowPage(int page)
        {
            _page = Mathf.Clamp(page, 0, Mathf.Max(0, PageCount - 1));
            ToggleUnlockWindow(false);

            foreach (var button in _levelButtons)
            {
                Destroy(button);
            }
            _levelButtons.Clear();

            int first = _page * Utils.ChaptersInPage;
            int end = Mathf.Min(first + Utils.ChaptersInPage, CSVTools.totalChapterCount);
            for (int chapter = first; chapter < end; chapter++)
            {
                _levelButtons.Add(CreateLevelButton(chapter));
            }

            FindFirst("PageText").GetComponent<Text>().text = (_page + 1).ToString();
            FindFirst("PageStarText").GetComponent<Text>().text =
                Model<MyUserData>.Instance.GetUserStarsInPage(_page) + "/" + Model<MyUserData>.Instance.GetPageMaxStar;
            FindFirst("LastPageBtn").GetComponent<Button>().interactable = _page > 0;
            FindFirst("NextPageBtn").GetComponent<Button>().interactable = _page + 1 < PageCount;
        }

        private GameObject CreateLevelButton(int chapter)
        {
            GameObject go = Instantiate(_levelTemplate, _levels);
            go.name = "Level" + (chapter + 1);
            go.SetActive(true);

            bool unlocked = Utils.CheckUnlockChapter(chapter);
            Button button = go.GetComponent<Button>();
            button.interactable = unlocked;
            button.onClick.AddListener(() => PlayChapter(chapter));

            go.transform.Find("Text").GetComponent<Text>().text = (chapter + 1).ToString();
            go.transform.Find("Lock").gameObject.SetActive(!unlocked);

            // Stars show only for a level already won, lit for each star earned.
            int stars = Model<MyUserData>.Instance.GetUserStars(chapter);
            for (int i = 1; i <= 3; i++)
            {
                Transform star = go.transform.Find("Star" + i);
                star.gameObject.SetActive(stars > 0);
                star.GetComponent<Image>().sprite = MonoSingleton<PoolManager>.instance.LoadStarIcon(i <= stars);
            }
            return go;
        }

        private void PlayChapter(int chapter)
        {
            if (!Utils.CheckUnlockChapter(chapter))
            {
                return;
            }
            Model<MyUserData>.Instance.isChallenge = false;
            Model<MyUserData>.Instance.UserNowChapterIndex = chapter;
            CloseView();
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.CuttingGame);
        }

        private void OnNextPage()
        {
            if (_page + 1 >= PageCount)
            {
                return;
            }
            if (Utils.CheckUnlockChapter((_page + 1) * Utils.ChaptersInPage))
            {
                ShowPage(_page + 1);
            }
            else
            {
                ToggleUnlockWindow(true);
            }
        }

        /// <summary>
        /// Pays the unlock price for the page after the one shown, saves, and shows that page. A
        /// player whose current level was the last of the shown page moves on to its first level.
        /// </summary>
        private void UnlockNextPageByCoin()
        {
            int page = _page + 1;
            if (page >= PageCount)
            {
                ToggleUnlockWindow(false);
                return;
            }
            int cost = ConfigSettings.Configs.instance.shopSetting.UnlockChapterCoin;
            MyUserData user = Model<MyUserData>.Instance;
            if (!user.ReleaseGold(cost, new CoinPainForArgs(cost, PainFor.UnlockPage, page)))
            {
                CSharpSingletion<EventManager>.Instance.OpenNotify(new NotificationOpenArgs(NotificationViewOpenType.NoCoin));
                return;
            }
            user.GetUserChapterData().UnLockPage(page, true);

            int firstChapter = page * Utils.ChaptersInPage;
            if (user.UserNowChapterIndex + 1 == firstChapter && Utils.CheckUnlockChapter(firstChapter))
            {
                user.UserNowChapterIndex = firstChapter;
                Model<CuttingGameData>.Instance.ResetFailTimesWithChapter(firstChapter);
            }
            MonoSingleton<CSVTools>.instance.WriteFile();
            GoldBtn.UpdateTexts();

            ToggleUnlockWindow(false);
            ShowPage(page);
        }

        /// <summary>
        /// Subscribers play every page, so the window also offers the subscription.
        /// </summary>
        private void UnlockBySubscription()
        {
            BaseView<SubscriptionView>.instance.subViewPostionType = SubViewPostionType.viplevel;
            BaseView<SubscriptionView>.instance.IsClick = true;
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.SubscriptionView);
            MonoSingleton<StatisticsTools>.instance.OnHandleSubscriptionViewGA(SubViewType.sub1, SubViewOperationType.show, SubViewPostionType.viplevel, 0);
        }

        private void BackToMainView()
        {
            CloseView();
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.MainView);
        }
    }
}
