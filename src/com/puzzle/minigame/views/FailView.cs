/*
 * Shows a fail popup with a five-second countdown. InitView marks the play as failed, fills the
 * stage label, and wires the continue and no buttons, both of which close the view. FixedUpdate
 * drains the timer and the fill image, and on each whole-second change it updates the label and
 * hides one PointOrStar child. A timer value of -1 means the countdown is finished or stopped, and
 * CloseView sets it.
 */
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.model;
using UnityEngine;
using UnityEngine.UI;

namespace com.puzzle.minigame.views
{
    public class FailView : BaseView<FailView>
    {
        private float timer;
        private int curIntTimer;
        private Text remainTimeText;
        private Image countDownImage;
        private float maxTime = 5f;
        private Transform pointOrStar;

        public override ViewType View
        {
            get
            {
                return ViewType.FailView;
            }
        }

        public override void OnDestroyInstance()
        {
            
        }

        public override void OnCreateInstance()
        {
            
        }

        protected override void InitView()
        {
            CuttingGameData.Instance.PlayState = PlayState.Fail;
            PopView();
            Transform transform = GameObject.Find("FailView_ui").transform;
            Text stageText = transform.Find("BackGround/StageText").gameObject.GetComponent<Text>();
            stageText.text = "Stage "+ MyUserData.Instance.UserNowChapterIndex;
            remainTimeText = transform.Find("BackGround/RemainTimeText").gameObject.GetComponent<Text>();
            countDownImage = transform.Find("BackGround/CoutDown").gameObject.GetComponent<Image>();
            transform.Find("BackGround/ContinueButton").gameObject.GetComponent<Button>().onClick.AddListener(WatchAd);
            transform.Find("BackGround/NoButton").gameObject.GetComponent<Button>().onClick.AddListener(CloseView);
            pointOrStar = transform.Find("BackGround/PointOrStar").transform;
            timer = maxTime;
            // The whole-second value starts at 5, so the label first changes when the timer drops
            // below 4.
            curIntTimer = (int) timer;
        }

        private void UpdateText()
        {
            if (null == remainTimeText)
            {
                return;
            }

            remainTimeText.text = curIntTimer +" S";
            UpdatePointOrStar();
        }

        private void UpdatePointOrStar()
        {
            if (null == pointOrStar)
            {
                return;
            }
            
            if(pointOrStar.childCount <= 1)
                return;
            // With 5 children, a value of 5 hides child 4 and a value of 1 hides child 0. A value
            // of 0 hides the last child.
            if (curIntTimer - 1 < pointOrStar.childCount)
            {
                if (curIntTimer == 0)
                {
                    pointOrStar.GetChild(pointOrStar.childCount - 1).gameObject.SetActive(false);
                }
                else
                {
                    pointOrStar.GetChild(curIntTimer - 1).gameObject.SetActive(false);
                }
            }
        }

        private void TimerOver()
        {
            UpdateText();
        }

        private void WatchAd()
        {
            CloseView();
        }

        private void FixedUpdate()
        {
            if (timer > 0)
            {
                // Time.deltaTime returns the fixed step inside FixedUpdate.
                timer -= Time.deltaTime;
                countDownImage.fillAmount = timer / maxTime;
                // For example, a timer of 3.98 gives 4, which differs from 5, so the label becomes
                // "4 S".
                if ((int) (timer) + 1 != curIntTimer)
                {
                    curIntTimer =  (int)(timer) + 1;
                    UpdateText();
                }
            }
            else if(timer != -1)
            {
                // Setting -1 makes this branch run only once, and it shows "0 S".
                timer = -1;
                curIntTimer = 0;
                TimerOver();
            }
        }

        public override void CloseView()
        {
            // With the timer at -1, neither FixedUpdate branch runs after closing.
            timer = -1;
            base.CloseView();
        }
    }
}
