/*
 * Runs a slot-machine style draw for the item category selected in DressingView. InitBonus gathers
 * items passing the NotBelong, category and IsSimpleItem filters, together with their icons.
 * CreateBonus then picks one at random, grants it to the user and writes the item file, all before
 * any animation plays. InitView starts UIInit, which lays out a column of reel cells; StartLottery
 * then tweens a shared speed while IMoveOneStep pushes every cell one slot down and recycles the
 * lowest to the top, and Update moves the cells toward their targets each frame. When the reel
 * slows, the winning icon stops mid-reel and a popup offers to equip it.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.tools;
using DG.Tweening;
using GameItem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.puzzle.minigame.views
{
    public class LotteryView : BaseView<LotteryView>
    {
        private Transform viewRoot;
        private GridLayoutGroup bgContent;                 //运行的展示框
        private GridLayoutGroup bonusContent;              //中奖的展示框

        private Sprite lotteryBg;

        private Transform popupView;                        //提示框
        private Image skinResult;
        private RectTransform finalSkinImageInBonus;
        private float waitResult = 1f;                     //滚动条滚动结束后 经过多少秒弹出提示框

        /// <summary>
        /// The drawn item; while it is non-null, CreateBonus returns it without drawing again.
        /// CloseView clears it.
        /// </summary>
        private BasicGameItemsData lastBonus;
        private List<BasicGameItemsData> _bonusDatasList;   //概率中奖的奖品集合

        /// <summary>
        /// Index of the drawn item in both bonusSprites and _bonusDatasList; -1 until a draw
        /// happens.
        /// </summary>
        private int lastBonusIndex = -1;
        /// <summary>
        /// Candidate icons in the same order as _bonusDatasList, so one index names both the icon
        /// and the item.
        /// </summary>
        public Sprite[] bonusSprites;

        /// <summary>
        /// Gates Update; set in InitView and cleared in CloseView.
        /// </summary>
        bool update = false;

        public override ViewType View
        {
            get
            {
                return ViewType.LotteryView;
            }
        }

        /// <summary>
        /// Reel cells in recycle order: the head is the next cell to be sent back to the top.
        /// </summary>
        Queue<BonusRectUI> bonus;

        /// <summary>
        /// Number of cells UIInit builds; one is destroyed after layout, leaving ten moving cells.
        /// </summary>
        int rectNumber = 11;

        public override void OnDestroyInstance()
        {
        }

        public override void OnCreateInstance()
        {
            // Background sprite shared by every reel cell built in UIInit.
            lotteryBg = MonoSingleton<PoolManager>.instance.LoadSprite("views/UI_Lottery", "ui-lottery-bottom1@2x");
        }

        void Update()
        {
            if (!update) return;
            // Movement is driven per frame, so the reel only advances while update is true.
            UpdateMove();
        }

        void UpdateText()
        {
            GoldBtn.UpdateTexts();
        }

        protected override void InitView()
        {
            PopView();

            // Found by scene object name, so the UI root must be named LotteryView_ui.
            viewRoot = GameObject.Find("LotteryView_ui").transform;
            viewRoot.Find("BackGround/BackButton").GetComponent<Button>().onClick.AddListener(CloseView);

            bgContent = viewRoot.Find("BackGround/MainScrollView/Viewport/BackContent").GetComponent<GridLayoutGroup>();
            bonusContent = viewRoot.Find("BackGround/MainScrollView/Viewport/SkinContent").GetComponent<GridLayoutGroup>();
            popupView = viewRoot.Find("PopupView");
            skinResult = viewRoot.Find("PopupView/MessageBackGround/NewSkinBackGround/SkinImage").GetComponent<Image>();

            // With the ScrollRect off, the reel moves only by code, not by dragging.
            viewRoot.Find("BackGround/MainScrollView").GetComponent<ScrollRect>().enabled = false;

            viewRoot.Find("PopupView/MessageBackGround/OKButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                MakeSure(true);
            });

            viewRoot.Find("PopupView/MessageBackGround/CloseButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                MakeSure(false);
            });

            update = true;
            UpdateText();

            // Returns the cached draw if InitBonus already made one; the popup image gets the
            // winning icon now, before the spin reveals it.
            CreateBonus();
            LotteryView.BonusRectUI.SetResultIcon(skinResult, lastBonusIndex);

            // Started by name. StartCoroutine runs UIInit up to its first yield right away, so
            // bonus is assigned before the next Update reads it.
            StartCoroutine("UIInit");
        }

        private void CreateBonusIndex(int max)
        {
            // Range with int bounds excludes max, so the index runs from 0 to max − 1.
            lastBonusIndex = UnityEngine.Random.Range(0, max);
        }

        private BasicGameItemsData CreateBonus()
        {
            if (lastBonus != null) return lastBonus;
            // The draw size comes from the icon array, which InitBonus fills in step with
            // _bonusDatasList.
            CreateBonusIndex(bonusSprites.Length);
            int index = 0;
            // Walks to the drawn position; e.g. lastBonusIndex 2 stops at the third entry.
            foreach (BasicGameItemsData bonusData in _bonusDatasList)
            {
                if (index == lastBonusIndex)
                {
                    lastBonus = bonusData;
                    break;
                }
                ++index;
            }

            //把抽到的 Skin 设置为可以激活(把状态改为 -1)
            if (lastBonus.state.countDown > 0)
            {
                lastBonus.state.countDown = -1;
            }

            DebugTools.LogError("你抽到了 " + index + "," + lastBonus.resourcesName);

            if (lastBonus != null)
            {
                // The item is granted here, at draw time, so it is owned whether or not the user
                // later equips it; WriteFile then saves.
                Model<MyUserData>.Instance.AddItem(new ItemGetArgs(1, lastBonus, FromType.PaidGold, ViewType.DressingView));
            }

            MonoSingleton<CSVTools>.instance.WriteFile();
            return lastBonus;
        }

        public BasicGameItemsData InitBonus()
        {
            _bonusDatasList = new List<BasicGameItemsData>();
            IEnumerable datas;
            List<Sprite> itemIconList = new List<Sprite>();

            // Each case filters the item database to the selected category. The character case
            // also keeps only entries with Simple jurisdiction, still adding icon and data
            // together so the indexes line up.
            switch (BaseView<DressingView>.instance.CurrentSelectType)
            {
                case ItemType.Hat:
                    datas = Utils.ItemDataBase.WhereAnd(SearchType.NotBelong, SearchType.IsHat, SearchType.IsSimpleItem);
                    foreach (BasicGameItemsData data in datas)
                    {
                        itemIconList.Add(SkinData.LoadIcon(data));
                        _bonusDatasList.Add(data);
                    }
                    break;
                case ItemType.Face:
                    datas = Utils.ItemDataBase.WhereAnd(SearchType.NotBelong, SearchType.IsGlass, SearchType.IsSimpleItem);
                    foreach (BasicGameItemsData data in datas)
                    {
                        itemIconList.Add(SkinData.LoadIcon(data));
                        _bonusDatasList.Add(data);
                    }
                    break;
                case ItemType.Character:
                    datas = Utils.ItemDataBase.WhereAnd(SearchType.NotBelong, SearchType.IsCharacter, SearchType.IsSimpleItem);
                    foreach (BasicGameItemsData data in datas)
                    {
                        if (data.itemJurisdiction == ItemJurisdictionBelone.Simple)
                        {
                            itemIconList.Add(MonoSingleton<PoolManager>.instance.LoadSkin<Sprite>(data.resourcesName, E_imgPathType.headIcon));
                            _bonusDatasList.Add(data);
                        }
                    }
                    break;
                case ItemType.Knife:
                    datas = Utils.ItemDataBase.WhereAnd(SearchType.NotBelong, SearchType.IsKnife, SearchType.IsSimpleItem);
                    foreach (BasicGameItemsData data in datas)
                    {
                        itemIconList.Add(KnifeLightData.LoadIcon(data));
                        _bonusDatasList.Add(data);
                    }
                    break;
            }

            // No candidates means there is nothing to draw; a category not listed in the switch
            // ends the same way.
            if (itemIconList.Count == 0)
                return null;

            bonusSprites = itemIconList.ToArray();

            //进去重新抽
            return CreateBonus();
        }

        private void MakeSure(bool equip)
        {
            // Both popup buttons hide the popup; only OK equips the item and closes the view,
            // while the close button leaves the reel view open.
            TogglePopupView(false);
            if (equip)
            {
                Debug.LogError(string.Format("change skin {0}", lastBonusIndex));
                Model<MyUserData>.Instance.ChangeCharacter(lastBonus.ID);
                Model<MyUserData>.Instance.EquipSkin(lastBonus.ID);
                // Knife items additionally become the user's KnifeLight.
                KnifeLightData knife = lastBonus as KnifeLightData;
                if (knife != null)
                {
                    Model<MyUserData>.Instance.KnifeLight = knife;
                }
                this.CloseView();
            }
        }

        private void OnLotteryEnd()
        {
            // Punches the scale of the winning cell's icon, then shows the popup after waitResult
            // seconds; Invoke calls by name, so PopupResult must keep that name.
            finalSkinImageInBonus.DOPunchScale(Vector3.one * 1.1f, 1, 2, 1);
            Invoke("PopupResult", waitResult);
        }

        private void PopupResult()
        {
            MonoSingleton<AudioManager>.instance.PlayEffectMusic("GetSkin");
            TogglePopupView(true);
        }

        private void TogglePopupView(bool enable)
        {
            popupView.gameObject.SetActive(enable);
        }

        public override void CloseView()
        {
            base.CloseView();
            // Clearing lastBonus makes the next open draw a new item; setting update to false
            // stops Update before it iterates the nulled queue.
            bonus = null;
            update = false;
            bonusSprites = null;
            _bonusDatasList = null;
            lastBonus = null;
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.DressingView);
        }

        IEnumerator UIInit()
        {

            //创建滚动框 以及卡片
            bonus = new Queue<BonusRectUI>();

            // perDistance is one cell plus one vertical gap: 210 + 32 = 242. The content height
            // covers eleven cells and ten gaps: 2310 + 320 = 2630.
            Vector2 cellSize = new Vector2(210f, 210f);
            Vector2 spacing = new Vector2(40f, 32f);
            BonusRectUI.perDistance = cellSize.y + spacing.y;
            var totalHeight = (cellSize.y * rectNumber + spacing.y * (rectNumber - 1));

            bgContent.cellSize = cellSize;
            bgContent.spacing = spacing;
            var bgTrans = bgContent.GetComponent<RectTransform>();
            bgTrans.sizeDelta = new Vector2(bgTrans.sizeDelta.x, totalHeight);

            bonusContent.cellSize = cellSize;
            bonusContent.spacing = spacing;
            var bonusTrans = bonusContent.GetComponent<RectTransform>();
            bonusTrans.sizeDelta = new Vector2(bonusTrans.sizeDelta.x, totalHeight);

            List<BonusRectUI> brui = new List<BonusRectUI>();

            for (int i = 0; i < rectNumber; ++i)
            {
                // Each index gets a background cell in one grid and a skin cell in the other; with
                // the same cell size and spacing in both grids, the pair is laid out at the same
                // spot and is then moved together.
                GameObject bgGameObj = new GameObject("ItemBackGround_" + i);
                bgGameObj.transform.SetParent(bgContent.transform);
                RectTransform bgRect = bgGameObj.AddComponent<RectTransform>();
                bgRect.localScale = Vector3.one;
                Image bgImage = bgGameObj.AddComponent<Image>();
                bgImage.sprite = lotteryBg;
                bgRect.localPosition = Vector3.zero;

                var resultRect = new GameObject("Skin" + i).AddComponent<RectTransform>();
                resultRect.SetParent(bonusContent.transform);
                resultRect.localScale = Vector3.one;
                Image resultImg = resultRect.gameObject.AddComponent<Image>();
                // The skin image stays hidden until SetNativeSize turns it on after layout.
                resultImg.enabled = false;
                resultRect.localPosition = Vector3.zero;

                var ui = new BonusRectUI(bgRect, resultRect);
                ui.SetSkin();
                brui.Add(ui);
            }

            // Enqueued last-created first, so brui[rectNumber-1] is the head and brui[0] the tail.
            for (int i = rectNumber - 1; i >= 0; --i)
            {
                bonus.Enqueue(brui[i]);
            }

            // Waits a frame so the grids can place the cells, then disables the grids so they no
            // longer override the positions the reel sets by hand.
            yield return new WaitForEndOfFrame();
            bgContent.enabled = false;
            bonusContent.enabled = false;

            foreach (var cell in brui)
            {
                cell.SetNativeSize();
            }

            // The last-created cell is removed. Its slot position becomes resetPos, and a moving
            // cell is recycled once its y drops to that value. brui[0]'s slot becomes startPos,
            // and brui[0] is the current top cell.
            var lastBr = bonus.Dequeue();
            UnityEngine.Object.Destroy(lastBr.rectBg.gameObject);
            UnityEngine.Object.Destroy(lastBr.skin.gameObject);

            BonusRectUI.startPos = brui[0].rectBg.anchoredPosition;
            BonusRectUI.resetPos = brui[brui.Count - 1].rectBg.anchoredPosition;

            BonusRectUI.firstOne = brui[0];

            brui = null;

            yield return new WaitForSeconds(0.5f);
            yield return StartLottery();
        }

        IEnumerator StartLottery()
        {
            // In MoveTowards the speed is pixels per frame, not per second; at 100, a 242-pixel
            // step takes three frames.
            BonusRectUI.currentSpeed = 0f;

            float accelInTime = 1f;
            float accelOutTime = 1f;
            float finalTime = 1.5f;

            float maxSpeed = 100f;
            float midSpeed = 40f;
            float minSpeed = 5f;

            float fastTime = 2f;

            bool finish = false;
            Sequence mysequence = DOTween.Sequence();
            // Speed ramps from 0 to 100 over 1 s, holds through the 2 s fastTime delay, then eases
            // to 40 over 1 s; finish is set when the whole sequence completes.
            mysequence.Append(DOTween.To(() => BonusRectUI.currentSpeed, x => BonusRectUI.currentSpeed = x, maxSpeed, accelInTime));
            mysequence.Append(DOTween.To(() => BonusRectUI.currentSpeed, x => BonusRectUI.currentSpeed = x, midSpeed, accelOutTime).SetDelay(fastTime)).OnComplete(() =>
            {
                finish = true;
            });

            // Whole steps keep running until the sequence ends, so the last step may run at about
            // speed 40.
            while (!finish)
            {
                yield return IMoveOneStep();
            }

            // firstOne is the cell just recycled to the top, so it takes the winning icon; cells
            // recycled later get random icons.
            BonusRectUI.firstOne.SetSkin(lastBonusIndex);
            finalSkinImageInBonus = BonusRectUI.firstOne.skin;

            DOTween.To(() => BonusRectUI.currentSpeed, x => BonusRectUI.currentSpeed = x, minSpeed, finalTime);
            // rectNumber / 2 = 5 more steps while the speed falls to 5. The winner moves five
            // slots down from the top and stops mid-reel, well before it could reach resetPos and
            // be recycled.
            int step = rectNumber / 2;
            while (step-- > 0)
            {
                yield return IMoveOneStep();
            }

            OnLotteryEnd();
        }

        IEnumerator IMoveOneStep()
        {
            // Gives every cell a target one slot lower; the actual motion happens in Update.
            foreach (var br in bonus)
            {
                br.Move();
            }

            MonoSingleton<AudioManager>.instance.PlayEffectMusic("SPIN", 0.05f);

            // Waits until the head cell reaches resetPos, then sends it to the top through
            // Supplement, so each call recycles one cell.
            yield return new WaitUntil(() => bonus.Peek().canRestart);

            Supplement(0);
        }

        void UpdateMove()
        {
            foreach (var br in bonus)
            {
                br.UpdateMove();
            }
        }

        BonusRectUI Pop()
        {
            // Rotates the queue: the head goes to the tail and is returned.
            var br = bonus.Dequeue();
            bonus.Enqueue(br);
            return br;
        }

        void Supplement(int offset = 0)
        {
            var br = Pop();
            br.ResetToStart(offset);
        }

        class BonusRectUI
        {
            /// <summary>
            /// Static, so every cell shares the reel geometry, the tweened speed and the current
            /// top cell.
            /// </summary>
            public static Vector2 startPos, resetPos;
            public static float perDistance;
            //当前滚动的速度
            public static float currentSpeed = 20f;
            public RectTransform rectBg { get; private set; }
            public RectTransform skin { get; private set; }

            public static float moveTime = 0.2f;

            public static BonusRectUI firstOne;

            private Image skinImage;

            public bool canRestart { get; private set; }

            public BonusRectUI(RectTransform rectBg, RectTransform skin)
            {
                this.rectBg = rectBg;
                this.skin = skin;
                this.skinImage = this.skin.gameObject.GetComponent<Image>();
                canRestart = false;
            }

            public void SetNativeSize()
            {
                // Shows the skin image that was hidden at creation and sizes it to its sprite.
                if (skin.GetComponent<Image>())
                {
                    skin.GetComponent<Image>().enabled = true;
                    skin.GetComponent<Image>().SetNativeSize();
                }
            }

            //移动ui
            public void Move(int step = 1)
            {
                MoveTogether(rectBg, step);
                MoveTogether(skin, step);
            }

            void MoveTogether(RectTransform trans, int step)
            {
                var pos = trans.anchoredPosition;
                // Snaps to the slot grid measured from startPos before stepping. With startPos.y
                // −105 and perDistance 242, y −300 gives remainder −195 and snaps to −105, so the
                // target becomes −347.
                var deltaPerDistance = ((pos.y - startPos.y) % perDistance);
                pos.y -= deltaPerDistance;
                pos.y -= step * perDistance;
                // One curTarget serves both transforms. The skin call sets it last, which relies
                // on background and skin sharing the same anchored position.
                curTarget = pos;
            }

            Vector2 curTarget;

            public void UpdateMove()
            {
                // Zero means no target yet, so a cell stays put until Move or ResetToStart assigns
                // one.
                if (curTarget == Vector2.zero) return;
                float speed = currentSpeed;
                rectBg.anchoredPosition = Vector2.MoveTowards(rectBg.anchoredPosition, curTarget, speed);
                skin.anchoredPosition = Vector2.MoveTowards(skin.anchoredPosition, curTarget, speed);

                if (rectBg.anchoredPosition.y <= resetPos.y)
                {
                    // Stays true until ResetToStart clears it, so the wait in IMoveOneStep ends
                    // once the head reaches or passes resetPos.
                    canRestart = true;
                }
            }

            public void SetSkin(int index = -1)
            {
                SetResultIcon(skinImage, index);
            }

            public static void SetResultIcon(Image compoent, int index)
            {
                if (index == -1)
                {
                    //抽个随机
                    index = UnityEngine.Random.Range(0, BaseView<LotteryView>.instance.bonusSprites.Length);
                }
                // Reads the sprites from the LotteryView singleton, so they must be filled before
                // any cell is skinned.
                compoent.sprite = BaseView<LotteryView>.instance.bonusSprites[index];
                compoent.SetNativeSize();
            }

            public void ResetToStart(int offset = 0)
            {
                canRestart = false;
                // The cell is placed one slot above the current top cell and its target is set to
                // that spot, so UpdateMove does not pull it back to its old target. It then
                // becomes the new top cell with a random icon.
                Vector2 pos = firstOne.rectBg.anchoredPosition;
                pos.y += perDistance;
                rectBg.anchoredPosition = pos;
                skin.anchoredPosition = pos;
                curTarget = pos;

                SetSkin();
                SetNativeSize();
                firstOne = this;
            }
        }
    }
}
