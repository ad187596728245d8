/*
 * Drives the in-game hint button. SetHintState hands a handler the button, and the subclass's
 * SetHint decides whether hints are free, paid with coins or unlocked by a rewarded ad, rewiring
 * the button's click listener to match. ShowNotice starts a hint through CuttingGameHintCtr once
 * per allowance, guarded by m_isClicked and the model's InHintState. HintWithCoinSystem polls
 * every 0.1 s and prefers coins, then an ad, then a no-coin notice; OldHintSystem polls only for
 * ad readiness. Both polling coroutines restart themselves on the button, so they run as long as
 * its object does.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.views;
using ConfigSettings;
using System;

namespace com.puzzle.minigame.tools
{
    public abstract class AHintHandler
    {
        /// <summary>
        /// Bound to the CuttingGame view instance that exists when the handler is constructed.
        /// </summary>
        protected CuttingGameHintCtr m_hintCtr;
        protected RewardButton m_hint;
        /// <summary>
        /// Set when a hint starts; ShowNotice does nothing while it is set. Only an ad or a coin
        /// payment clears it, so free hints give one hint per handler.
        /// </summary>
        protected bool m_isClicked;

        public AHintHandler()
        {
            m_hintCtr = new CuttingGameHintCtr(BaseView<CuttingGame>.instance);
            m_isClicked = false;
        }

        /// <summary>
        /// 设置提示状态
        /// </summary>
        public void SetHintState(RewardButton hint)
        {
            this.m_hint = hint;
            // Without a button, SetHint is never called.
            if (hint != null && hint.Button != null)
            {
                this.SetHint();
            }
        }



        /// <summary>
        /// 显示提示
        /// </summary>
        public void ShowNotice()
        {
            if (!this.m_isClicked && !Model<CuttingGameData>.Instance.InHintState)
            {
                this.m_isClicked = true;
                m_hintCtr.StartHintHelper();
            }
        }

        protected abstract void SetHint();

        /// <summary>
        /// Replaces every click listener. With a callback, as for a coin payment, each press clears
        /// the guard, starts a hint and then runs the callback; without one, only the first press
        /// gives a hint.
        /// </summary>
        protected void PlayRVDirectly(Action callback = null)
        {
            m_hint.Button.onClick.RemoveAllListeners();
            m_hint.Button.onClick.AddListener(() =>
            {
                if (!Model<CuttingGameData>.Instance.InHintState)
                {
                    // A paid press allows another hint, as an ad does in ShowAD.
                    if (callback != null) m_isClicked = false;
                    ShowNotice();

                    if (callback != null)
                        callback();
                }
            });
        }

        //设置为免费提示
        protected void SetFreeImg(RewardButton hintBtn)
        {
            // Each call moves the label another 5 right and 20 down, and disables the RewardButton
            // component.
            Sprite normalSpr = PoolManager.instance.LoadSkin<Sprite>("UI_game_hint2@2x", E_imgPathType.hint);
            if (null != normalSpr && null != hintBtn.Button.image)
            {
                hintBtn.Button.image.sprite = normalSpr;
                Transform label = hintBtn.gameObject.transform.Find("Text");
                if (label != null)
                {
                    label.GetComponent<Text>().text = "Hint";
                    label.GetComponent<Text>().fontSize = 23;
                    label.localPosition = new Vector3(label.localPosition.x + 5, label.localPosition.y - 20, 0);
                }
                Text Notice = m_hint.transform.Find("HintText").GetComponent<Text>();
                Notice.text = "FREE";
                Notice.fontSize = 20;
                Notice.gameObject.SetActive(true);

            }

            hintBtn.enabled = false;
            this.PlayRVDirectly();
        }

        //设置为广告提示
        protected void ShowAD()
        {
            // ShowNotice is given to the ad as its callback, and the guard is cleared as soon as
            // ShowRewardAd returns true.
            this.m_hint.Button.onClick.RemoveAllListeners();
            this.m_hint.Button.onClick.AddListener(() =>
            {
                if (AdTools.instance.ShowRewardAd(this.ShowNotice))
                {
                    this.m_isClicked = false;
                }
            });
        }
    }

    class HintWithCoinSystem : AHintHandler
    {
        #region Protected
        /// <summary>
        /// The RewardButton component is always disabled. Hints are free below chapter
        /// FreeHintLevel outside challenge mode, or for a VIP when VIPFreeHint is not -1.
        /// </summary>
        protected override void SetHint()
        {
            m_hint.enabled = false;
            if ((Model<MyUserData>.Instance.UserNowChapterIndex < Configs.instance.gameSetting.FreeHintLevel &&
                !Model<MyUserData>.Instance.isChallenge) ||
                (Model<MyUserData>.Instance.IsVip &&
                Configs.instance.gameSetting.VIPFreeHint != -1))
            {
                this.SetFreeImg(m_hint);
            }
            else
            {
                this.m_hint.Button.StartCoroutine(this.CheckBtn());
            }
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Each pass runs 0.1 s after the last one and rewrites the button's look and listener, so
        /// the choice between coins, ad and notice follows the gold amount and ad readiness.
        /// </summary>
        IEnumerator CheckBtn()
        {
            yield return new WaitForSeconds(0.1f);

            //如果钱够
            if (Model<MyUserData>.Instance.Gold >= Configs.instance.gameSetting.HintCoin)
            {
                this.ShowHintByCoin();
                m_hint.Button.StartCoroutine(this.CheckBtn());
                // Stops this pass after restarting, so only one polling loop keeps running.
                yield break;
            }
            //视频准备完毕可以播放
            if (AdTools.instance.IsRewardReady())
            {
                this.ShowRV();
            }
            else
            {
                //显示钱不够的
                this.ShowCoinNotEnough();
            }
            m_hint.Button.StartCoroutine(this.CheckBtn());
        }

        //金币提示方式
        void ShowHintByCoin()
        {
            Sprite normalSpr = PoolManager.instance.LoadSkin<Sprite>("UI_game_hint1@2x", E_imgPathType.hint);
            m_hint.Button.image.sprite = normalSpr;
            Text costText = m_hint.gameObject.transform.Find("Text").GetComponent<Text>();
            costText.text = Configs.instance.gameSetting.HintCoin.ToString();
            costText.fontSize = 30;
            Transform CoinImgs = m_hint.gameObject.transform.Find("CoinImgs");
            CoinImgs.gameObject.SetActive(true);
            Text Notice = m_hint.transform.Find("HintText").GetComponent<Text>();
            Notice.gameObject.SetActive(false);
            Text Vip = m_hint.transform.Find("VipNotice").GetComponent<Text>();
            Vip.gameObject.SetActive(true);
            this.PlayRVDirectly(() =>
            {
                Model<MyUserData>.Instance.ReleaseGold(Configs.instance.gameSetting.HintCoin);
            });
        }
        //使用RV方式
        void ShowRV()
        {
            Sprite normalSpr = PoolManager.instance.LoadSkin<Sprite>("UI_game_hint2@2x", E_imgPathType.hint);
            m_hint.Button.image.sprite = normalSpr;
            Text costText = m_hint.gameObject.transform.Find("Text").GetComponent<Text>();
            costText.text = Configs.instance.gameSetting.HintCoin.ToString();
            costText.fontSize = 30;

            Transform CoinImgs = m_hint.gameObject.transform.Find("CoinImgs");
            CoinImgs.gameObject.SetActive(true);
            Text Notice = m_hint.transform.Find("HintText").GetComponent<Text>();
            Notice.text = "AD";
            Notice.fontSize = 24;

            Notice.gameObject.SetActive(true);
            Text Vip = m_hint.transform.Find("VipNotice").GetComponent<Text>();
            Vip.gameObject.SetActive(true);
            this.ShowAD();
        }

        //钱不足
        void ShowCoinNotEnough()
        {
            this.m_hint.Button.onClick.RemoveAllListeners();
            this.m_hint.Button.onClick.AddListener(() =>
            {
                CSharpSingletion<EventManager>.Instance.OpenNotify(new NotificationOpenArgs(NotificationViewOpenType.NoCoin));
            });
        }
        #endregion

    }

    class OldHintSystem : AHintHandler
    {
        #region Protected

        protected override void SetHint()
        {
            if (
                (Model<MyUserData>.Instance.UserNowChapterIndex < Configs.instance.gameSetting.FreeHintLevel &&
                !Model<MyUserData>.Instance.isChallenge) ||
                (Model<MyUserData>.Instance.IsVip &&
                Configs.instance.gameSetting.VIPFreeHint != -1))
            {
                this.SetFreeImg(m_hint);
            }
            else
            {
                m_hint.enabled = false;
                this.m_hint.Button.StartCoroutine(this.CheckBtn());
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// The button is clickable only while an ad is ready; otherwise its listeners are removed.
        /// The check repeats every 0.1 s.
        /// </summary>
        IEnumerator CheckBtn()
        {
            yield return new WaitForSeconds(0.1f);
            //视频准备完毕可以播放
            if (AdTools.instance.IsRewardReady())
            {
                this.m_hint.Button.interactable = true;
                this.ShowAD();
            }
            else
            {
                this.m_hint.Button.onClick.RemoveAllListeners();
                this.m_hint.Button.interactable = false;
            }
            m_hint.Button.StartCoroutine(this.CheckBtn());
        }
        #endregion

    }
}
