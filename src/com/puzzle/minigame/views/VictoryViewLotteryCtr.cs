/*
 * Runs the victory-screen lottery. InitLottery takes the reward's child slots, and CreateBonus
 * picks a prize pool and a skin, labels the slots and reorders them. StartLottery then runs a
 * coroutine that steps a highlight around the slots with a delay that speeds up and slows down
 * until it rests on the winning slot; GetBonus then pays gold or grants the skin. State shared
 * through VictoryViewData: LastLotteryBonus gates the spin, GodLotteryTimes forces the BOSS pool,
 * and HasWatchRv decides how the skin is recorded. OnClick and IsWinPopEnable handle the popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.constants;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.tools;
using com.puzzle.minigame.views;
using com.puzzle.minigame.framework.view;
using GameItem;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace com.puzzle.minigame.views
{
    public class VictoryViewLotteryCtr: VictoryViewCtrBase
    {
        /// <summary>
        /// Chosen pool as a GoldMultiple value, set by CreateBonus. GetGold(-1) reads it, and
        /// before the reorder it also indexes bonusAnchor to pick the winning slot.
        /// </summary>
        private int bonusLevel = -1;//选择的奖池
        private Sprite _lotterySkinBgForNormalPrize;
        private Sprite _lotterySkinBgForFirstPrize;
        /// <summary>
        /// Prize slots: every child of the reward rect except the selector, in hierarchy order
        /// until CreateBonus reorders them.
        /// </summary>
        private List<RectTransform> bonusAnchor;
        /// <summary>
        /// Winning slot, held by reference so it stays the winner after the slots trade positions.
        /// </summary>
        private RectTransform lastBonusAnchor;
        /// <summary>
        /// Icon and gold amount for each slot; both maps are rebuilt each time CreateBonus runs.
        /// </summary>
        private Dictionary<RectTransform, Sprite> anchorSprite;
        private Dictionary<RectTransform,int> anchorGoldValue; 
        /// <summary>
        /// Highlight frame that ScaleLotteryRectWhenSelect moves onto the current slot.
        /// </summary>
        private RectTransform _selectBonus;
        private RectTransform _reward;
        
        public VictoryViewLotteryCtr(VictoryView view) : base(view)
        {
            // Coin slots use the coin background, and the first slot, which holds the skin prize,
            // uses the skin background.
            _lotterySkinBgForNormalPrize = MonoSingleton<PoolManager>.instance.LoadSprite("views/UI_WIN", "UI_WIN_coinbottom");
            _lotterySkinBgForFirstPrize = MonoSingleton<PoolManager>.instance.LoadSprite("views/UI_WIN", "UI_WIN_skinbottom");
        }
        
        /// <summary>
        /// Must run before StartLottery, since it fills bonusAnchor, picks the prize and sets
        /// lastBonusAnchor, which the spin reads. It ends by highlighting slot 0.
        /// </summary>
        public void InitLottery(RectTransform reward, RectTransform selectBonus)
        {
            _reward = reward;
            _selectBonus = selectBonus;
            bonusAnchor = new List<RectTransform>();
            foreach (Transform transform in _reward)
            {
                // The selector is a child of the reward rect too; skipping it leaves only prize
                // slots in the list.
                if (transform == _selectBonus)
                {
                    continue;
                }
                bonusAnchor.Add(transform as RectTransform);
            }
            CreateBonus();
            ScaleLotteryRectWhenSelect(0);
        }  

        public void StartLottery()
        {
            // Stopping every coroutine on the view first means a repeated call restarts the spin
            // instead of running a second one. It also stops any other coroutine running on that
            // view.
            _view.StopAllCoroutines();
            _view.StartCoroutine(IStartLottery());
        }
        private IEnumerator IStartLottery()
        {
            if(Model<VictoryViewData>.Instance.CanLottery)
            {
                Model<VictoryViewData>.Instance.CanLottery = false;
            }
            // The spin starts only once CreateBonus has picked a skin; while LastLotteryBonus is
            // null, the coroutine keeps waiting here.
            yield return new WaitUntil(() =>
            {
                
                return null != Model<VictoryViewData>.Instance.LastLotteryBonus;
            });
            yield return LotteryUpdate();
        }

        private void NotFindSkin()
        {
            Debug.LogError("[VictoryView]已经没有皮肤可以抽了");
        }
      
   

        /// <summary>
        /// With the default -1 argument, the gold is for bonusLevel; otherwise it is for the given
        /// value. Normal gives 75, Fever 100 and Magic 125. BOSS gives 0, which GetBonus treats as
        /// the skin prize, and any other value gives -1.
        /// </summary>
        private int GetGold(int bonus = -1)
        {
            int gold;
            int level;
            if (bonus == -1)
            {
                level = bonusLevel;
            }
            else
            {
                level = bonus;
            }
            switch (level)
            {
                case (int) GoldMultiple.Normal:
                    gold = 75;
                    break;
                case (int) GoldMultiple.Fever:
                    gold = 100;
                    break;
                case (int) GoldMultiple.Magic:
                    gold = 125;
                    break;
                case (int) GoldMultiple.BOSS:
                    gold = 0;
                    break;
                default:
                    gold = -1;
                    break;
            }
            return gold;
        }

        /// <summary>
        /// Picks the pool and the skin, fills the slot icons and labels, records the winning slot
        /// and then reorders the slots on screen.
        /// </summary>
        private void CreateBonus() //生成奖池
        {
            bonusLevel = -1;
            // Range with ints excludes 13, so chose is 0–12: 0–4 is Normal (5/13), 5–8 Fever
            // (4/13), 9–11 Magic (3/13) and 12 BOSS (1/13).
            int chose = UnityEngine.Random.Range(0, 13);
            if (chose >= 0 && chose < 5)
            {
                bonusLevel = (int)GoldMultiple.Normal; 
            }
            if (chose >= 5 && chose < 9)
            {
                bonusLevel = (int)GoldMultiple.Fever;
            }
            if (chose >= 9 && chose < 12)
            {
                bonusLevel = (int)GoldMultiple.Magic;
            }
            if (chose >= 12 && chose < 13)
            {
                bonusLevel = (int)GoldMultiple.BOSS;
            }
            
            // A remaining guaranteed draw overrides the roll with BOSS; GetBonus spends one such
            // draw.
            if (Model<VictoryViewData>.Instance.GodLotteryTimes > 0) //必中校验
            {
                Debug.LogError("VictroyView 必中 ,当前剩余次数" + Model<VictoryViewData>.Instance.GodLotteryTimes);
                bonusLevel = (int) GoldMultiple.BOSS;
            }
            
            //选择皮肤
            Model<VictoryViewData>.Instance.LastLotteryBonus = null;
            // Candidates are items in the Simple jurisdiction whose state itemNumber is 0, and one
            // is picked at random from them.
            var datas = Utils.ItemDataBase.GetAll;
            var skins = from x in datas where 
                x.itemJurisdiction == ItemJurisdictionBelone.Simple && 
                x.state.itemNumber ==0
                select x;
            List < BasicGameItemsData > lstSkin= new List<BasicGameItemsData>();
            foreach (var skin in skins)
            {
                lstSkin.Add(skin);
            }
            if (lstSkin.Count > 0)
            {
                int choseSkin = UnityEngine.Random.Range(0, lstSkin.Count);
                Model<VictoryViewData>.Instance.LastLotteryBonus = lstSkin[choseSkin];
            }
            else
            {
                // With no candidate, nothing below runs: the slots keep their previous look and
                // LastLotteryBonus stays null.
                NotFindSkin();
                return;
            }
            
            Sprite coinIcon = MonoSingleton<PoolManager>.instance.LoadSprite("views/home", "ui-btn-coin@2x");
            Sprite skinIcon = Utils.GetItemIcon(Model<VictoryViewData>.Instance.LastLotteryBonus.ID);

            anchorSprite = new Dictionary<RectTransform, Sprite>();
            anchorGoldValue =new Dictionary<RectTransform,int>();
            int bonusCount = 0;
            foreach (RectTransform rectTransform in bonusAnchor)
            {
                // Slot 0 shows the skin. Every other slot shows coins and has its icon and Text
                // moved up by 8 units.
                if (bonusCount == 0)
                {
                    anchorSprite.Add(rectTransform, skinIcon);
                    rectTransform.GetComponent<Image>().sprite = _lotterySkinBgForFirstPrize;
                    rectTransform.GetChild(0).GetComponent<Image>().sprite = skinIcon;
                }
                else
                {
                    anchorSprite.Add(rectTransform, coinIcon);
                    rectTransform.GetComponent<Image>().sprite = _lotterySkinBgForNormalPrize ;
                    rectTransform.GetChild(0).GetComponent<Image>().sprite = coinIcon;
                    Vector2 offect  = new Vector2(0f,8f);
                    (rectTransform.Find("icon") as RectTransform).anchoredPosition  +=offect;
                    (rectTransform.Find("Text") as RectTransform).anchoredPosition +=offect;
                }
                rectTransform.GetChild(0).GetComponent<Image>().SetNativeSize();
                // The slot index is passed to GetGold as a pool value, so each slot is labelled
                // with the gold for the pool with that number. A result of 75 shows "+75", and 0
                // shows no label.
                int slotGold = GetGold(bonusCount);
                Text text = rectTransform.GetComponentInChildren<Text>();
                if (null != text)
                {
                    if (slotGold == 0)
                    {
                        text.text = string.Empty;
                    }
                    else
                    {
                        text.text = "+" + slotGold;
                    }
                }
                text.color = Color.black;
                text.fontSize = 20;
                anchorGoldValue.Add(rectTransform,slotGold);
                bonusCount++;
            }
            // Taken before the reorder, so the winner is the slot at index bonusLevel in hierarchy
            // order. Its label is GetGold(bonusLevel), the same amount GetBonus pays.
            lastBonusAnchor = bonusAnchor[bonusLevel];
            
            //shuffle
            List<object> anchors = new List<object>();
            foreach (var rect in bonusAnchor)
            {
                anchors.Add(rect);
            }
            // GetDisruptedItems gives the new order; the old positions are saved first so the
            // slots can trade places.
            var shuffledAnchors = anchors.ToArray().GetDisruptedItems();
            Vector2[] pos=new Vector2[bonusAnchor.Count];
            for (int i = 0,length = bonusAnchor.Count; i < length; ++i)
            {
                pos[i] = bonusAnchor[i].anchoredPosition;
            }
            bonusAnchor.Clear();
            for (int i = 0,length = shuffledAnchors.Length; i < length; ++i)
            {
                bonusAnchor.Add(shuffledAnchors[i] as RectTransform);
            }
            // The anchor now at index i takes the position the i-th slot had before. The set of
            // positions stays the same and only the prize at each one changes, and the spin visits
            // slots by their new index.
            for (int i = 0,length = bonusAnchor.Count; i < length; ++i)
            {
                bonusAnchor[i].anchoredPosition = pos[i];
            }
        }
        /// <summary>
        /// Moves the selector onto slot index, clamped to the last slot. It scales that slot to
        /// 1.3×1.2, returns the others to normal size over 0.2s, and reports whether the slot is
        /// the winner. The loop covers indexes 0–3, so at least four slots are expected. A null
        /// slot closes the view and returns false.
        /// </summary>
        private bool ScaleLotteryRectWhenSelect(int index)
        {
            int realIndex = Mathf.Min(bonusAnchor.Count - 1, index);
            if (null == bonusAnchor[realIndex])
            {
                _view.CloseView();
                return false;
            }
            _selectBonus.anchoredPosition = bonusAnchor[realIndex].anchoredPosition;
            for (int i = 0; i < 4; i++)
            {
                if (i == index)
                {
                    bonusAnchor[i].DOScale(new Vector3(1.3f, 1.2f, 1f), .2f);
                    continue;
                }
                bonusAnchor[i].DOScale(Vector3.one, .2f);
            }

            return lastBonusAnchor == bonusAnchor[index];
        }
        
        /// <summary>
        /// Grants a skin, by default the lottery's skin, with a countdown in seconds; 0 means the
        /// 7200 default. Nothing happens in challenge mode. CurBonus is set before the add, and the
        /// Use button equips it.
        /// </summary>
        public void GetSkin(BasicGameItemsData bonus = null,int countDown = 0)
        {
            if (Model<MyUserData>.Instance.isChallenge)
                return;

            if (null==bonus)
            {
                bonus = Model<VictoryViewData>.Instance.LastLotteryBonus;
            }
            
            var level1 = Model<VictoryViewData>.Instance.LastUserCleanChapterIndex + 1;
            Model<VictoryViewData>.Instance.CurBonus = bonus;
            Sprite itemIcon = Utils.GetItemIcon(bonus.ID);
            int timeCount = countDown == 0 ? VictoryViewData.TimeLimitedSkinDefaultCountdown : countDown;
            // Whole hours for the popup label: 7200 gives 2 and shows "2h", while anything under
            // 3600 gives 0 and an empty label.
            int hour = timeCount / 3600;
            // The item is marked Rewarded when an ad was watched and PaidGold otherwise; if the
            // add fails, no popup, sound or stat follows.
            bool isAdd =Model<MyUserData>.Instance.AddItem(new ItemGetArgs(1,bonus,
                Model<VictoryViewData>.Instance.HasWatchRv? FromType.Rewarded : FromType.PaidGold,ViewType.VictoryView,timeCount));
            if (!isAdd)
            {
                return;
            }
            _view.ToggleWinPopUpView(true,VictoryPopViewType.GetItem, itemIcon, hour>0 ? hour+"h" : string.Empty);
            MonoSingleton<AudioManager>.instance.PlayEffectMusic(AudioSourceData.AudioSouceName.GetSkin);
            MonoSingleton<StatisticsTools>.instance.OnGetVictoryBtn("Spin", bonus.ID);
        }

        /// <summary>
        /// Pays out the drawn pool when the spin ends, and spends one guaranteed draw if any
        /// remain.
        /// </summary>
        private void GetBonus()
        {
            if (Model<VictoryViewData>.Instance.GodLotteryTimes>0)
            {
                Model<VictoryViewData>.Instance.GodLotteryTimes--;
                Debug.LogError("VictoryView 消耗必中次数 ,当前剩余次数" + Model<VictoryViewData>.Instance.GodLotteryTimes);
            }

            if (GetGold(-1) == 0) //大奖是皮肤
            {
                GetSkin(null,0);
            }
            else    //大奖是奖池
            {
                // The pool's gold is added as a reward; for example, Fever adds 100 coins and
                // reports "100Coin".
                int gold = GetGold(-1); 
                string parame = " gold " + gold;
                Model<MyUserData>.Instance.AddGold(
                    gold,new CoinGetArgs(gold,FromType.Rewarded,ViewType.VictoryView), null);
                Debug.LogError("[已保存]抽奖 获得金币:" + parame);
                MonoSingleton<StatisticsTools>.instance.OnGetVictoryBtn("Spin", gold+"Coin");
            }
            // WriteFile runs after either branch, once the gold or the skin has been added.
            MonoSingleton<CSVTools>.instance.WriteFile();
        }

        /// <summary>
        /// Tells whether a popup type may be shown. GetVIP is refused to VIP users, GetBundle to
        /// users with ads removed or unlocked, and Challenge always; other types are allowed.
        /// </summary>
        public bool IsWinPopEnable(VictoryPopViewType type)
        {
            switch (type)
            {
                case VictoryPopViewType.GetItem:
                    break;
                case VictoryPopViewType.GetVIP:
                    if (Model<MyUserData>.Instance.IsVip)//是订阅
                    {
                        return false;
                    }
                    break;
                case VictoryPopViewType.GetBundle:
                    if (Model<MyUserData>.Instance.IsRemoveAD || Model<MyUserData>.Instance.IsUnlockUser)
                    {
                        return false;
                    }
                    break;
                case VictoryPopViewType.NoCoins:
                    break;
                case VictoryPopViewType.Challenge:
                    return false;
                default:
                    break;
            }
            return true;
        }
        /// <summary>
        /// Routes popup clicks by the button's GameObject name. A CloseButton closes the popup
        /// whatever the type, and a name not handled for that type does nothing.
        /// </summary>
        public void OnClick(VictoryPopViewType type,Button b)
        {
            if(null == b)
            {
                return;
            }
            if(b.name == "CloseButton")
            {
                EventManager.Instance.CloseNotify(0.1f);
                return;
            }
            switch (type)
            {
                case VictoryPopViewType.GetItem:
                    if (b.name == "UseButton")
                    {
                        // Equips CurBonus, the item GetSkin last granted, but only while a lottery
                        // skin is set.
                        if (Model<VictoryViewData>.Instance.LastLotteryBonus != null)
                        {
                            Model<MyUserData>.Instance.EquipItem(Model<VictoryViewData>.Instance.CurBonus);
                           MonoSingleton<CSVTools>.instance.WriteFile();
                        }
                        
                        EventManager.Instance.CloseNotify(0.1f);
                    }else if (b.name == "LaterButton")
                    {
                        EventManager.Instance.CloseNotify(0.1f);
                    }
                    
                    break;
                case VictoryPopViewType.GetVIP:
                    if (b.name == "UseButton")
                    {
                        
                        // Order matters here: the victory view and the popup close, the game
                        // returns to the main menu, and IsClick is set on the subscription view
                        // before that view opens.
                        _view.CloseView();
                        EventManager.Instance.CloseNotify(0.1f);
                        BaseView<CuttingGame>.instance.ToMainMenu();
                        BaseView<SubscriptionView>.instance.IsClick = true;
                        EventManager.Instance.OpenView(ViewType.SubscriptionView);
                    }
                    break;
                case VictoryPopViewType.GetBundle:
                    if (b.name == "UseButton")
                    {
                        EventManager.Instance.CloseNotify(0.1f);
                        MonoSingleton<StatisticsTools>.instance.OnButtonClick(ButtonType.Shop_Item5_Bundle);
                        CSharpSingletion<SubscriptionSystem>.Instance.Subscripe(E_subscriptionType.Superbundle);
                    }
                    break;
                case VictoryPopViewType.NoCoins:
                    Debug.LogError("todo");
                    EventManager.Instance.CloseNotify(0.1f);
                    break;
                case VictoryPopViewType.Challenge:
                    Debug.LogError("todo");
                    EventManager.Instance.CloseNotify(0.1f);
                    break;
                default:
                    break;
            }
        }
        
        
        /// <summary>
        /// Spin coroutine. The step delay starts at 0.5s and falls to 0.05s over 1s. It then rises
        /// to 0.15s over 2s, a tween carrying a delay of LotteryFinalMakeSureTime, and finally to
        /// 0.3s over 0.5s.
        /// </summary>
        private IEnumerator LotteryUpdate()
        {
            bool finish = false;
            float finallyDelay = 0.15f;
            float fastDelay = 0.05f;
            float fastTime = VictoryViewData.LotteryFinalMakeSureTime;

            float delay = 0.5f;
            Tweener speedUp = DOTween.To(() => delay, x => delay = x, fastDelay, 1f);
            Tweener slowDown = DOTween.To(() => delay, x => delay = x, finallyDelay, 2f)
                .SetDelay(fastTime);
            Tweener slowToStop = DOTween.To(() => delay, x => delay = x, finallyDelay *2f, .5f);
            Sequence sequence = DOTween.Sequence();
            sequence.Append(speedUp);
            sequence.Append(slowDown.OnComplete(()=>
            {
                // finish turns true when the rise to 0.15s completes; until then the spin cannot
                // stop.
                finish = true;
            }));
            sequence.Append(slowToStop);
            // Each step plays the spin sound and highlights slot i mod 4 (0, 1, 2, 3, 0, …). The
            // loop ends on the first step after finish that lands on the winning slot, so it can
            // go round again at the slow pace.
            for (int i = 0; ;)
            {
                MonoSingleton<AudioManager>.instance.PlayEffectMusic(AudioSourceData.AudioSouceName.SPIN);
                if (ScaleLotteryRectWhenSelect((int)Mathf.Repeat((i++), 4))&&finish)
                {
                    break;
                }
                // delay is read anew on each step, so the running tweens change the pace as it
                // goes.
                yield return new WaitForSeconds(delay);
            }

            // After the spin stops, shows the gold effect at the winning slot, waits
            // LotteryFinalMakeSureTime (1s) and then grants the prize.
            _view.ShowGoldAddEffect(GetGold(-1), lastBonusAnchor.transform);
            yield return new WaitForSeconds(VictoryViewData.LotteryFinalMakeSureTime);
            GetBonus();
            DebugTools.LogError("Vic lot End");
        }
    }
}
