/*
 * Shows a five-star rating prompt, gated by the RateUS key in PlayerPrefs. The key starts empty,
 * and CheckAndTryRate stores a first timestamp in it. A later check opens the view once
 * Utils.DayLapse reports a positive lapse. Rate then marks the key HasRate, after which both
 * methods return without opening anything. Inside the view, each star button sets the current
 * rating and repaints the stars, and submitting a full five stars opens the app's store page.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using UnityEngine;
using UnityEngine.UI;

namespace com.puzzle.minigame.views
{
    public class RateUsView : BaseView<RateUsView>
    {
        private int _curRate;
        public override ViewType View => ViewType.RateUsView;

        public override void OnDestroyInstance()
        {
        }

        Transform viewRoot;
        /// <summary>
        /// Clamped to 0..rateMax on read, so a stored value outside that range still reads as a
        /// valid star count.
        /// </summary>
        int CurRate { get => Mathf.Clamp(_curRate, 0, rateMax); set => _curRate = value; }

        /// <summary>
        /// 打开应用内评分界面
        /// </summary>
        public void Rate()
        {
            var rateSign = PlayerPrefs.GetString("RateUS");

            if (rateSign == "HasRate")
            {
                return;
            }
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.RateUsView);
            PlayerPrefs.SetString("RateUS", "HasRate");
            PlayerPrefs.Save();
        }

        protected override void InitView()
        {
            PopView();
            viewRoot = ViewRoot.transform;
            _heightLightStarIcon = PoolManager.instance.LoadSprite("views/UI_RateUs", "ui-rateUs-icon-star-1@2x");
            _defaultStarIcon = PoolManager.instance.LoadSprite("views/UI_RateUs", "ui-rateUs-icon-star-0@2x");

            Transform startGround = viewRoot.Find("BackGround/MessageGround/StarGround");
            _starImage = new Image[rateMax];

            for (int i = 0; i < rateMax; i++)
            {
                _starImage[i] = startGround.GetChild(i).GetComponent<Image>();

                // Copied on each iteration because the lambda would otherwise capture the shared
                // loop variable i, and every star would report the final value.
                int rate = i + 1;

                Button starButton = _starImage[i].GetComponent<Button>();

                if (null != starButton)
                {
                    starButton.onClick.AddListener(() =>
                    {
                        UpdateRate(rate);
                    });
                }

            }
        
            viewRoot.Find("BackGround/MessageGround/RateButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                OnSubmit();
            });
            viewRoot.Find("BackGround/MessageGround/CloseButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseView();
            });
            // Starts with no stars highlighted.
            UpdateRate(0);
        }

        private void OnSubmit()
        {
        
            // Only a full rating leads to the store page; any lower rating just closes the view.
            if (CurRate == rateMax)
            {
            
                Application.OpenURL("market://details?id=" + Application.identifier);
            }
            else
            {
                Debug.LogError("Thanks");
            }
            CloseView();
        }
        private int rateMax = 5;
    
        Image[] _starImage;
        private Sprite _heightLightStarIcon;
        private Sprite _defaultStarIcon;

        /// <summary>
        /// 检查并且通过一些机制去弹出评分
        /// </summary>
        public void CheckAndTryRate()
        {
            var rateSign = PlayerPrefs.GetString("RateUS");

            if (rateSign == "HasRate")
            {
                return;
            }
        
            int nowTimeStamp = Utils.GetNowTimeStamp();
            //重置
            if (rateSign == string.Empty)
            {
                // PlayerPrefs returns an empty string for an absent key, so the first call only
                // records the starting timestamp and shows nothing.
                PlayerPrefs.SetString("RateUS", nowTimeStamp.ToString());
                PlayerPrefs.Save();
            }
            else
            {
                // Compares now against the stored first timestamp; a positive result opens the
                // prompt through Rate, which also writes HasRate and ends any later checks.
                var result = Utils.DayLapse(nowTimeStamp.ToString(), rateSign, true);
                if (result > 0f)
                {
                    Rate();
                }
            }
        }

        private void UpdateRate(int rate)
        {
            // With rateMax 5 and rate 3, indices 0 to 2 get the highlighted sprite and indices 3
            // and 4 the default one; rate 0 resets all five.
            rate = Mathf.Clamp(rate, 0, rateMax);
            CurRate = rate;
            int index = 0;

            for (; index < rate; index++)
            {
                _starImage[index].sprite = _heightLightStarIcon;
            }

            for (; index < _starImage.Length; index++)
            {
                _starImage[index].sprite = _defaultStarIcon;
            }
        }
   
        void Update()
        {
        }
    }
}
