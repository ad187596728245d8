/*
 * Shows the daily check-in reward list. It builds one cell per reward entry from a hidden template
 * and sets each cell's state, countdown, reward text and buttons, then sizes the scroll content to
 * fit. InitView draws the list once straight away. After the model's LoadData callback, it starts
 * a coroutine that tears down and rebuilds every cell each second. Check-in and ad clicks go to
 * LoginBonusController; closing notifies that controller, raises CloseLoginBonusEvent and opens
 * the main view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.controllers;
using Assets.SimpleLocalization;
using com.puzzle.minigame.model;
using com.puzzle.minigame.framework.models;
using GameItem;

namespace com.puzzle.minigame.views
{
    //每日签到
    public class LoginBonusView : BaseView<LoginBonusView>
    {
        public override ViewType View
        {
            get { return ViewType.LoginBonusView; }
        }

        public Text m_info;
        public ScrollRect m_scroll;
        public BonusViewData m_data;
        public Transform m_content;
        /// <summary>
        /// Inactive template cell; each refresh instantiates copies of it under m_content and
        /// activates them.
        /// </summary>
        GameObject m_cell;

        protected override void InitView()
        {
            m_data = Model<BonusViewData>.Instance;

            m_scroll = ViewRoot.transform.Find("ScrollView").GetComponent<ScrollRect>();
            m_content = m_scroll.transform.Find("Viewport/Content");

            m_cell = ViewRoot.transform.Find("BonusCell").gameObject;

            Button closeBtn = ViewRoot.transform.Find("CloseBtn").GetComponent<Button>();
            closeBtn.onClick.AddListener(() =>
            {
                CloseView();
            });

            // Draws the list once with whatever the model already holds, before LoadData
            // completes.
            UpdateScollData();
            // Lets a next-level close event close this view as well; OnDestroyInstance removes the
            // handler so a destroyed view is no longer called.
            NewEventManager.CloseNextLevelEvent += CloseView;

            // The per-second refresh starts only after the data has loaded, so the countdowns run
            // against loaded entries.
            m_data.LoadData(()=> {
                StartCoroutine(UpdateDate());

                TestView();
            });
        }

        public override void OnDestroyInstance()
        {
            base.OnDestroyInstance();
            NewEventManager.CloseNextLevelEvent -= CloseView;
        }

        /// <summary>
        /// Rebuilds every cell once a second so the countdown text and the day states stay current.
        /// One coroutine loops until the view's MonoBehaviour stops or is destroyed.
        /// </summary>
        IEnumerator UpdateDate()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                UpdateScollData();
            }
        }

        //更新签到奖励
        void UpdateScollData()
        {
            // Iterates backwards and uses DestroyImmediate so old cells are gone at once; Destroy
            // would leave them in place next to the new ones until the end of the frame.
            // Rebuilding every cell also means button listeners never pile up across refreshes.
            for (int i = m_content.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(m_content.GetChild(i).gameObject);
            }

            Text dayText = ViewRoot.transform.Find("DateInfo").GetComponent<Text>();
            // Login days over the number of entries, e.g. "3/7".
            dayText.text = CSharpSingletion<LoginBonusController>.Instance.GetLoginDays().ToString() + "/" + Model<BonusViewData>.Instance.m_items.Count;

            var curDay = CSharpSingletion<LoginBonusController>.Instance.GetLoginDays();
            foreach (var _data in m_data.m_items)
            {
                GameObject _go = GameObject.Instantiate(m_cell, m_content);
                _go.SetActive(true);

                _data.remainTime = CSharpSingletion<LoginBonusController>.Instance.GetRemainTime(_data.day);
                Transform notReady = _go.transform.Find("NotReady");
                Transform down = _go.transform.Find("Down");
                Transform current = _go.transform.Find("Current");

                // Exactly one of the three state panels is active. With curDay 3: an awarded entry
                // shows Down, an unawarded day 3 shows Current, and any other unawarded day shows
                // NotReady.
                bool showNotReady = _data.state != BonusState.Awarded && curDay != _data.day;
                bool showCurrent = _data.state != BonusState.Awarded && curDay == _data.day;
                bool showDown = _data.state == BonusState.Awarded;

                notReady.gameObject.SetActive(showNotReady);
                current.gameObject.SetActive(showCurrent);
                down.gameObject.SetActive(showDown);

                // These are sub-panels of NotReady, so they only show with it. With curDay 3: day
                // 4 gets the countdown, days 1–2 (or any WatchAD entry) get the ad button, and day
                // 5 onward falls to the grey BonusNotReady.
                bool showCountDown = curDay == _data.day - 1;
                Transform countDownPanel = notReady.Find("BonusWait");
                countDownPanel.gameObject.SetActive(showCountDown);

                bool showWatchAD = curDay > _data.day || _data.state == BonusState.WatchAD;
                Button watchADBtn = notReady.Find("BonusWatchADBtn").GetComponent<Button>();
                watchADBtn.gameObject.SetActive(showWatchAD);

                GameObject bonusNotReadyGO = notReady.Find("BonusNotReady").gameObject; // 灰色状态, 可签到时间还没到时状态
                bonusNotReadyGO.SetActive(!showCountDown && !showWatchAD);

                Text title = _go.transform.Find("BonusDay").GetComponent<Text>();
                title.text = "Day" + _data.day.ToString();
                if (_data.day == curDay)
                {
                    title.text = "Today";
                }

                // 奖励描述, 可签到的时间到了
                Text info = _go.transform.Find("BonusInfo").GetComponent<Text>();
                info.text = LocalizationManager.Localize("LoginBonus.SkinInfo");
                if (_data.type == BonusType.coin)
                {
                    info.text = LocalizationManager.Localize("LoginBonus.Get") + " " + _data.coin + " " + LocalizationManager.Localize("LoginBonus.Coins");
                }

                // 倒计时描述
                Text hours = countDownPanel.Find("CountDownText").GetComponent<Text>();
                // Not zero-padded, and hours are truncated from the total, so 26 h 5 min 3 s reads
                // "26 : 5 : 3".
                hours.text = (int)_data.remainTime.TotalHours + " : " + _data.remainTime.Minutes + " : " + _data.remainTime.Seconds;

                // 奖励图片, 奖励数量 
                Image icon = _go.transform.Find("BonusIcon").GetComponent<Image>();
                Text coinNum = _go.transform.Find("BonusCoinNum").GetComponent<Text>();
                // An entry with a skin ID shows that item's icon and hides the coin count; the ID
                // must parse as an int or int.Parse throws.
                if (_data.skinId != string.Empty)
                {
                    icon.sprite = Utils.GetItemIcon(int.Parse(_data.skinId));
                    icon.SetNativeSize();
                    coinNum.gameObject.SetActive(false);
                }
                else
                {
                    coinNum.text = _data.coin.ToString();
                }

                //点击发生的行为
                watchADBtn.onClick.AddListener(() =>
                {
                    CSharpSingletion<LoginBonusController>.Instance.WatchAD(_data.ID);
                });
                Button btn = current.Find("BonusCheckInBtn").GetComponent<Button>();
                btn.onClick.AddListener(() =>
                {
                    CSharpSingletion<LoginBonusController>.Instance.CheckIn(_data.ID);
                });
            }

            // 设置容器大小
            GridLayoutGroup layout = m_content.GetComponent<GridLayoutGroup>();
            // One row per entry: 7 entries with cell height 200 and padding 10 + 10 give 1540. The
            // width is left unchanged.
            float itmeHeight = layout.cellSize.y + layout.padding.top + layout.padding.bottom;
            Vector2 cSize = m_content.GetComponent<RectTransform>().sizeDelta;
            m_content.GetComponent<RectTransform>().sizeDelta = new Vector2(cSize.x, m_data.m_items.Count * itmeHeight);
        }

        public override void CloseView()
        {
            // The controller is told first; the close event then fires and the main view opens
            // after the base view has closed.
            CSharpSingletion<LoginBonusController>.Instance.OnCloseView();

            base.CloseView();
            NewEventManager.CloseLoginBonusEvent();
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.MainView);
        }

        void TestView()
        {
            // Hides the ShowTest button; it is called only from the LoadData callback.
            Button btn = ViewRoot.transform.Find("ShowTest").GetComponent<Button>();
            btn.gameObject.SetActive(false);
        }
    }
}
