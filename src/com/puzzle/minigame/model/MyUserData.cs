/*
 * Holds the player's profile in memory: identity, gold and VIP gift gold, chapter and challenge
 * progress, VIP state and the equipped character, knife light and skins. Init rebuilds it from a
 * MyUserDataBasic snapshot and GetData produces a new snapshot, while the gold adders persist
 * through CSVTools.instance.WriteFile. Ownership of items is kept in the state of records in
 * Utils.ItemDataBase: AddItem, RemoveItem and GetBag read and change that state, so the database
 * must be loaded before Init, EquipSkin or ChangeCharacter run. Many members act on
 * Model<MyUserData>.Instance rather than on this, so they assume this object is that singleton.
 * Both chapter data objects must be set through their Init methods before any star call.
 */
using System;
using System.Collections.Generic;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.tools;
using com.puzzle.minigame.views;
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
namespace com.puzzle.minigame.model
{
    public class MyUserData : Model<MyUserData>
    {
        /// <summary>
        /// Set only by UserChapterDataInit; UpdateStar, GetUserStars and GetUserStarsInPage use it
        /// without a null check.
        /// </summary>
        private UserChapterData userChapterData;
        public bool isChallenge;
        /// <summary>
        /// Set only by UserChallengeDataInit; the challenge star methods use it without a null
        /// check.
        /// </summary>
        private UserChallengeChapterData userChallengeChapterData;
        private int _gold;
        private int _vipGiftGold;
        public float PainHistory;
        // Store chosen character and skins
        private GameItem.CharacterData _character;
        /// <summary>
        /// Slot to equipped skin; a slot key with a null value exists but is empty, and GetData
        /// skips such slots.
        /// </summary>
        private Dictionary<GameItem.SkinSlot, GameItem.SkinData> _equippingSkins;
        private GameItem.KnifeLightData _knifeLight;
        public bool EquitInShotTime;
        public List<int> EquippingBuffer = new List<int>();
        public MyUserData()
        {
        }
        /// <summary>
        /// A null argument is replaced by a fresh object, and Init runs in both cases so a loaded
        /// save gains any entries added to the tables.
        /// </summary>
        public void UserChapterDataInit(UserChapterData userChapterData)
        {
            this.userChapterData = userChapterData;
            if (this.userChapterData == null)
            {
                this.userChapterData = new UserChapterData();
            }
            this.userChapterData.Init();
        }
        public UserChapterData GetUserChapterData()
        {
            return userChapterData;
        }
        public void UserChallengeDataInit(UserChallengeChapterData userChallengeChapterData)
        {
            this.userChallengeChapterData = userChallengeChapterData;
            if (this.userChallengeChapterData == null)
            {
                this.userChallengeChapterData = new UserChallengeChapterData();
            }
            this.userChallengeChapterData.Init();
        }
        public UserChallengeChapterData GetUserChallengeChapterData()
        {
            return userChallengeChapterData;
        }
        /// <summary>
        /// Assigns Gold directly, which still fires OnGoldChanged but does not write the save file.
        /// </summary>
        public void InitByDefault()
        {
            UserId = "10001";
            UserName = "Tom";
            Gold = 500;
            UserNowChapterIndex = 0;
            UserGoChapterIndex = -1;
            UserNowChallengeChapterIndex = 0;
            UserGoChallengeChapterIndex = -1;

            Character = GameItem.BasicGameItemsData.GetDefault<GameItem.CharacterData>(GameItem.GameItemClassType.Character);
            KnifeLight = GameItem.BasicGameItemsData.GetDefault<GameItem.KnifeLightData>(GameItem.GameItemClassType.KnifeLight);
            EquippingSkins = new Dictionary<GameItem.SkinSlot, GameItem.SkinData>();
        }
        /// <summary>
        /// A null snapshot returns at once and leaves every field as it was.
        /// </summary>
        public void Init(MyUserDataBasic basicData)
        {
            if (basicData == null)
            {
                return;
            }
            UserId = basicData.UserId;
            UserName = basicData.UserName;
            // Gold and VIP gift gold are added to the current values rather than assigned, and
            // each call writes the save file; after InitByDefault set 500, loading a snapshot with
            // 120 gives 620.
            AddGold(basicData.Gold);
            AddVipGiftGold(basicData.VipGiftGold);
            UserNowChapterIndex = basicData.UserNowChapterIndex;
            UserGoChapterIndex = basicData.UserGoChapterIndex;
            UserNowChallengeChapterIndex = basicData.UserNowChallengeChapterIndex;
            UserGoChallengeChapterIndex = basicData.UserGoChallengeChapterIndex;
            LastGetDailyGiftCoinTimeStamp = basicData.LastGetDailyGiftCoinTimeStamp;
            // Each saved skin ID goes through EquipSkin, so IDs no longer in the bag are skipped
            // without notice, and a later hat, ears or nose can clear earlier glasses, ears or
            // nose entries. The existing dictionary is not cleared first.
            if (basicData.EquipingSkins != null)
            {
                foreach (int skinID in basicData.EquipingSkins)
                {
                    EquipSkin(skinID);
                }
            }
            else
            {
                EquippingSkins = new Dictionary<GameItem.SkinSlot, GameItem.SkinData>();
            }
            // GetBag returns null when the item is not owned; the KnifeLight getter then falls
            // back to the default, and the next lines do the same for Character with ??.
            KnifeLight = Model<MyUserData>.Instance.GetBag(basicData.KnifeLight, true) as GameItem.KnifeLightData;

            var character = Model<MyUserData>.Instance.GetBag(basicData.Character, true) as GameItem.CharacterData;
            Character = character ?? GameItem.BasicGameItemsData.GetDefault<GameItem.CharacterData>(GameItem.GameItemClassType.Character);

            // IsVip is set directly, so none of the banner, button or VIP item updates of
            // ChangeVipState run here.
            IsVip = basicData.IsVIP;
            PainHistory = basicData.PainHistory;
        }
        /// <summary>
        /// Only non-null skins go into the snapshot, and the remove-AD and unlock-user flags are
        /// read from PlayerPrefs.
        /// </summary>
        public MyUserDataBasic GetData()
        {
            var skins = new List<int>();
            if (EquippingSkins != null)
            {
                foreach (var kv in EquippingSkins)
                {
                    if (kv.Value != null)
                    {
                        skins.Add(kv.Value.ID);
                    }
                }
            }
            // Argument order must match the MyUserDataBasic constructor; 20000 and 30000 are
            // written when Character or KnifeLight is null.
            return new MyUserDataBasic(UserId, UserName, Gold, VipGiftGold, UserNowChapterIndex, UserGoChapterIndex, UserNowChallengeChapterIndex, UserGoChallengeChapterIndex, IsRemoveAD,
                Character == null ? 20000 : Character.ID,
                KnifeLight == null ? 30000 : KnifeLight.ID,
                LastGetDailyGiftCoinTimeStamp, skins, IsVip, PainHistory, IsUnlockUser);
        }
        public string UserId
        {
            get;
            set;
        }
        public string UserName
        {
            get;
            set;
        }
        /// <summary>
        /// The setter is private, so gold changes go through AddGold, ReleaseGold or InitByDefault;
        /// every set, including +=, triggers OnGoldChanged.
        /// </summary>
        public int Gold
        {
            get { return _gold; }
            private set
            {
                _gold = value;
                OnGoldChanged();
            }
        }
        void OnGoldChanged()
        {
            RedPointTools.ForceUpdateOnce();
        }
        public int VipGiftGold
        {
            get { return _vipGiftGold; }
            private set
            {
                _vipGiftGold = value;
            }
        }
        /// <summary>
        /// Adds to the singleton's value with no sign or overflow check, plays the gold sound,
        /// writes the save file and refreshes the optional text; it always returns true.
        /// </summary>
        public bool AddVipGiftGold(int value, Text textComponent = null)
        {
            Model<MyUserData>.Instance.VipGiftGold += value;

            AudioManager.OnGoldChange();

            //数据持久化
            CSVTools.instance.WriteFile();

            // 更新显示
            if (null != textComponent)
            {
                textComponent.text = Model<MyUserData>.Instance.VipGiftGold.ToString();
            }

            return true;
        }

        /// <summary>
        /// Does nothing when the value is already 0. Otherwise it sets 0 and, when a text is given,
        /// shows the old number and tweens it to 0 over TextFadeTime. It does not call WriteFile
        /// itself.
        /// </summary>
        public void ClearVipGiftGold(Text textComponent = null, float TextFadeTime = 1)
        {
            if (Model<MyUserData>.Instance.VipGiftGold == 0)
                return;
            int old = Model<MyUserData>.Instance.VipGiftGold;
            Model<MyUserData>.Instance.VipGiftGold = 0;
            if (textComponent != null)
            {
                textComponent.text = old.ToString();
                textComponent.DOText(Model<MyUserData>.Instance.VipGiftGold.ToString(), TextFadeTime, true, ScrambleMode.Numerals);
            }
        }
        public int UserNowChapterIndex
        {
            get;
            set;
        }
        public bool IsVip
        {
            get;
            private set;
        }

        public E_vipType SubScriptonType { get; set; }
        /// <summary>
        /// This and the next two flags are stored in PlayerPrefs as 1 or 0 and read on every
        /// access, so they persist apart from the CSV save; any stored value other than 1 reads as
        /// false.
        /// </summary>
        public bool IsRemoveAD
        {
            get { return PlayerPrefs.GetInt("RemoveAD", 0) == 1; }
            set { PlayerPrefs.SetInt("RemoveAD", value ? 1 : 0); }
        }


        public bool IsBuyBundle
        {
            get { return PlayerPrefs.GetInt("IsBuyBundle", 0) == 1; }
            set { PlayerPrefs.SetInt("IsBuyBundle", value ? 1 : 0); }
        }

        public bool IsUnlockUser
        {
            get { return PlayerPrefs.GetInt("IsUnlockUser", 0) == 1; }
            set { PlayerPrefs.SetInt("IsUnlockUser", value ? 1 : 0); }
        }

        public int UserNowChallengeChapterIndex
        {
            get;
            set;
        }
        public int UserGoChallengeChapterIndex
        {
            get;
            set;
        }
        /// <summary>
        /// A null backing field is replaced by the default knife light on read, so the getter
        /// yields null only if GetDefault does.
        /// </summary>
        public GameItem.KnifeLightData KnifeLight
        {
            get
            {
                if (_knifeLight == null)
                {
                    _knifeLight = GameItem.BasicGameItemsData.GetDefault<GameItem.KnifeLightData>(GameItem.GameItemClassType.KnifeLight);
                }
                return _knifeLight;
            }
            set
            {
                _knifeLight = value;
            }
        }
        public int UserGoChapterIndex
        {
            get;
            set;
        }
        public int LastGetDailyGiftCoinTimeStamp
        {
            get;
            set;
        }
        /// <summary>
        /// Same lazy default as KnifeLight, using the default character.
        /// </summary>
        public GameItem.CharacterData Character
        {
            get { return _character ?? (_character = GameItem.BasicGameItemsData.GetDefault<GameItem.CharacterData>(GameItem.GameItemClassType.Character)); }
            set { _character = value; }
        }
        /// <summary>
        /// The getter replaces a null field with an empty dictionary, so it never returns null,
        /// even after null is assigned.
        /// </summary>
        public Dictionary<GameItem.SkinSlot, GameItem.SkinData> EquippingSkins
        {
            get { return _equippingSkins ?? (_equippingSkins = new Dictionary<GameItem.SkinSlot, GameItem.SkinData>()); }
            set { _equippingSkins = value; }
        }
        /// <summary>
        /// IsVip and the subscription type change before the update is tried, so a false return
        /// keeps the new state without the item and UI updates.
        /// </summary>
        public bool ChangeVipState(bool isVip, E_vipType type = E_vipType.weekly)
        {
            //改变系统VipState
            bool prevVipState = Model<MyUserData>.Instance.IsVip;
            Model<MyUserData>.Instance.IsVip = isVip;
            Model<MyUserData>.Instance.SubScriptonType = type;
            return UpdateDataWithVipState(prevVipState);
        }
        /// <summary>
        /// The parameter is the state before ChangeVipState set the new one, so the character reset
        /// and VIP item removal run when VIP is turned off.
        /// </summary>
        private bool UpdateDataWithVipState(bool prevVipState)
        {
            // Both the ad tool and the CSV data must be ready; otherwise nothing below runs and
            // false is returned.
            if (null == MonoSingleton<AdTools>.instance)
            {
                return false;
            }
            else
            {
                if (false == CSVTools.IsReady)
                {
                    return false;
                }
            }
            bool curState = Model<MyUserData>.Instance.IsVip;
            // 更新UI
            if (curState)
            {
                // Banner removal and the button refresh happen only when VIP is on; turning VIP
                // off does not undo them here.
                MonoSingleton<AdTools>.instance.RemoveBanner();
                BaseView<MainView>.instance.UpdateVipButtonState();
            }

            // 更新物品
            GameItem.BasicGameItemsData vipData = Utils.ItemDataBase.GetAll.FirstOrDefault
                (
                x => x.itemJurisdiction == GameItem.ItemJurisdictionBelone.VIP
                );

            // Only the first item with VIP jurisdiction is granted or taken.
            if (vipData != null)
            {
                // VIP on grants the item with countdown -1, which AddItem never rejects. VIP off
                // after being on first switches to character 20000 if that character is in the
                // bag, then clears the item; off after off changes nothing.
                if (IsVip)
                {
                    AddItem(vipData, -1);
                }
                else if (prevVipState)
                {
                    ChangeCharacter();
                    RemoveItem(vipData.ID);
                }
            }
            return true;
        }
        /// <summary>
        /// Same flow as AddVipGiftGold, plus a statistics report when addInfo is given; negative
        /// values are accepted and it always returns true.
        /// </summary>
        public bool AddGold(int value, CoinGetArgs addInfo = null, Text textComponent = null)
        {
            Model<MyUserData>.Instance.Gold += value;

            AudioManager.OnGoldChange();

            //数据持久化
            CSVTools.instance.WriteFile();

            // 更新显示
            if (null != textComponent)
            {
                textComponent.text = Model<MyUserData>.Instance.Gold.ToString();
            }

            // 统计
            if (addInfo != null)
            {
                MonoSingleton<StatisticsTools>.instance.OnGetCoin(addInfo);
            }
            return true;
        }

        public bool ReleaseGold(int value, CoinPainForArgs painInfo = null, Text textComponent = null, float TextFadeTime = 1)
        {
            var prev = Model<MyUserData>.Instance.Gold;
            // Deducts only when the balance covers the cost: with 100 gold, a cost of 150 returns
            // false and leaves 100, and a cost of 60 leaves 40.
            if (Model<MyUserData>.Instance.Gold >= value)
            {
                Model<MyUserData>.Instance.Gold -= value;

                //如果没有主动传入text组件，尝试（从界面上）自动获取text组件显示效果
                if (textComponent == null)
                {
                    GoldBtn GoldBtnObj = GoldBtn.GetInstanceInScene();
                    if (null != GoldBtnObj && null != GoldBtnObj.textCompoent)
                    {
                        textComponent = GoldBtnObj.textCompoent;
                    }
                }
                //播放动画效果逻辑
                if (null != textComponent)
                {
                    Debug.LogError("Show Gold Release Effect");
                    // Shows the previous balance first so that the tween counts from it to the new
                    // one.
                    textComponent.text = prev.ToString();
                    textComponent.DOText(Model<MyUserData>.Instance.Gold.ToString(), TextFadeTime, true, ScrambleMode.Numerals);
                }
                else
                {
                    Debug.LogError("gold try tween a null text");
                }

                //统计
                if (painInfo != null)
                {
                    Debug.LogError("[MyUserData]ReleaseGold=>统计");
                    MonoSingleton<StatisticsTools>.instance.OnReleaseCoin(painInfo);
                }

                // The deduction is not written to the save file here.
                return true;
            }
            return false;
        }
        public int UserNowPageIndex
        {
            get
            {
                // Integer division: if Utils.ChaptersInPage were 10, chapter index 23 would be
                // page 2.
                return UserNowChapterIndex / Utils.ChaptersInPage;
            }
        }
        /// <summary>
        /// Returns the stored best, which may be higher than star.
        /// </summary>
        public int UpdateStar(int chapterIndex, int star)
        {
            return userChapterData.SetStar(chapterIndex, star);
        }
        public int UpdateChallengeStar(int chapterIndex, int star)
        {
            return userChallengeChapterData.SetStar(chapterIndex, star);
        }
        public int GetUserStars(int chapter)
        {
            return userChapterData.GetStar(chapter);
        }

        public int GetUserChallengeStars(int chapter)
        {
            return userChallengeChapterData.GetStar(chapter);
        }

        public int GetPageMaxStar => 30;

        public int GetUserStarsInPage(int pageIndex)
        {
            return userChapterData.GetStarInPage(pageIndex);
        }
        /// <summary>
        /// Every item returned by Utils.CheckVisible gets count 0 and is removed from whichever
        /// skin slot, character or knife light holds it.
        /// </summary>
        public void CheckItemsVisible()
        {
            var expiredItems = Utils.CheckVisible();
            // In case of empty parameter
            if (expiredItems.Count > 0)
            {
                foreach (var item in expiredItems)
                {
                    Debug.LogError(item.resourcesName + " 已过期");
                    // Set expired Item 0 in bag
                    item.state.itemNumber = 0;

                    // Set equipping item back to default
                    this.UnEquipSkin(item.ID);
                }
            }

        }
        /// <summary>
        /// Statistics are recorded before the add, so they count even when the private AddItem
        /// rejects the item.
        /// </summary>
        public bool AddItem(ItemGetArgs args)
        {
            if (args.itemData == null)
            {
                Debug.LogError("MyUserData you are try to add a null item into bag");
                return false;
            }
            // Statistic
            MonoSingleton<StatisticsTools>.instance.OnGetItem(args);
            return AddItem(args.itemData, args.countDown);
        }
        /// <summary>
        /// Skins and characters must be in the bag to be equipped, while a knife light is assigned
        /// directly with no bag check; other item types are ignored.
        /// </summary>
        public void EquipItem(GameItem.BasicGameItemsData item)
        {
            if (item is GameItem.SkinData)
            {
                EquipSkin(item.ID);
            }
            else if (item is GameItem.KnifeLightData)
            {
                KnifeLight = item as GameItem.KnifeLightData;
            }
            else if (item is GameItem.CharacterData)
            {
                ChangeCharacter(item.ID);
            }
        }
        /// <summary>
        /// Timed grants (countDown &gt; 0) are checked against a held copy: for a copy got at 1000
        /// with countdown 3600 and now 2000, 2600 remain, so a new 1800 is rejected and 4000
        /// replaces it. A held unlimited copy (countDown -1) rejects any timed grant. Countdowns of
        /// 0 or below skip these checks.
        /// </summary>
        private bool AddItem(GameItem.BasicGameItemsData itemData, int countDown)
        {
            if (itemData == null)
            {
                return false;
            }
            if (countDown > 0)
            {
                var prev = this.GetBag(itemData.ID, true);
                if (prev != null)
                {
                    if (prev.state.countDown > 0)
                    {
                        var now = Utils.GetNowTimeStamp();
                        var leftTime = prev.state.countDown + prev.state.getTime - now;
                        if (countDown < leftTime)
                        {
                            DebugTools.LogError("MyUserData AddItem 新物品剩余时间不足旧物品" + string.Format(",{0},{1},{2}", itemData.ID, leftTime, countDown));
                            return false;
                        }
                    }
                    else if (prev.state.countDown == -1)
                    {
                        DebugTools.LogError("MyUserData AddItem you already have unlimited time item " + itemData.ID);
                        return false;
                    }
                }
            }
            // The record in the item database is changed in place, so the grant is visible to
            // every reader of Utils.ItemDataBase; the count is set to 1, not incremented, and the
            // timer restarts at now.
            GameItem.BasicGameItemsData finded = Utils.ItemDataBase.GetAll.FirstOrDefault(x => x.ID == itemData.ID);
            if (finded == null)
            {
                return false;
            }
            finded.state.getTime = Utils.GetNowTimeStamp();
            finded.state.countDown = countDown;
            finded.state.itemNumber = 1;
            return true;
        }
        void RemoveItem(int itemID)
        {
            var finded = Utils.ItemDataBase.GetAll.FirstOrDefault(x => x.ID == itemID);
            if (finded != null)
            {
                // Zeroing both fields stops GetBag from finding the item in either mode; unknown
                // IDs are ignored.
                finded.state.countDown = 0;
                finded.state.itemNumber = 0;
            }
        }
        /// <summary>
        /// With findCountDown, an entry whose countdown is still running also matches even with
        /// count 0.
        /// </summary>
        public GameItem.BasicGameItemsData GetBag(int ID, bool findCountDown)
        {
            if (Utils.ItemDataBase.GetAll == null)
            {
                return null;
            }
            if (!findCountDown)
            {
                return Utils.ItemDataBase.GetAll.FirstOrDefault(x => x.ID == ID && x.state.itemNumber > 0);
            }
            else
            {
                var now = Utils.GetNowTimeStamp();
                // Expiry is getTime plus countDown, so an item got at 1000 with countdown 600
                // still matches at 1500 but not at 1600; countdown -1 never passes this test, so
                // unlimited items match only through their count.
                return Utils.ItemDataBase.GetAll.FirstOrDefault(x => x.ID == ID && (x.state.itemNumber > 0 || (x.state.getTime + x.state.countDown) > now));
            }
        }
        void TryCreateSlot(GameItem.SkinSlot slot)
        {
            // Adds the slot with a null value if absent and leaves an existing skin in place.
            if (EquippingSkins.ContainsKey(slot) == false)
            {
                EquippingSkins.Add(slot, null);
            }
        }
        /// <summary>
        /// Checks skins first, then the character, then the knife light, and stops at the first
        /// match; the character and knife light are reset to their defaults rather than emptied.
        /// </summary>
        public bool UnEquipSkin(int itemId)
        {
            if (EquippingSkins != null)
            {
                foreach (var kv in EquippingSkins)
                {
                    if (kv.Value != null && kv.Value.ID == itemId)
                    {
                        // Returning right after the write means the enumeration does not go on
                        // over the changed dictionary.
                        EquippingSkins[kv.Key] = null;
                        return true;
                    }
                }
            }
            if (Character != null)
            {
                if (itemId == Character.ID)
                {
                    Character = GameItem.BasicGameItemsData.GetDefault<GameItem.CharacterData>(GameItem.GameItemClassType.Character);
                    return true;
                }
            }

            if (KnifeLight != null)
            {
                if (itemId == this.KnifeLight.ID)
                {
                    KnifeLight = GameItem.BasicGameItemsData.GetDefault<GameItem.KnifeLightData>(GameItem.GameItemClassType.KnifeLight);
                    return true;
                }
            }
            return false;
        }
        public bool IsEquipping(GameItem.BasicGameItemsData item)
        {
            // Character and knife light compare by reference, so only the exact instance held
            // counts; types other than the three listed return false.
            switch (item.Type)
            {
                case GameItem.GameItemClassType.Character:
                    var character = item as GameItem.CharacterData;
                    return ReferenceEquals(Character, character);
                case GameItem.GameItemClassType.Dress:
                    var skin = item as GameItem.SkinData;
                    return EquippingSkins.ContainsValue(skin);
                case GameItem.GameItemClassType.KnifeLight:
                    var knifelight = item as GameItem.KnifeLightData;
                    return ReferenceEquals(KnifeLight, knifelight);
            }
            return false;
        }
        public bool EquipSkin(int itemID)
        {
            if (EquippingSkins == null)
            {
                EquippingSkins = new Dictionary<GameItem.SkinSlot, GameItem.SkinData>();
            }
            // Accepts items owned by count or with a countdown still running.
            var item = this.GetBag(itemID, true);
            if (item == null)
            {
                return false;
            }
            var skinData = item as GameItem.SkinData;
            if (skinData == null)
            {
                return false;
            }
            TryCreateSlot(skinData.wear.slot);
            // Hat, ears and nose first empty the glasses, ears and nose slots, then the chosen
            // slot is filled: wearing a hat over glasses removes the glasses, while equipping
            // glasses clears nothing else.
            if (skinData.wear.slot == GameItem.SkinSlot.hat
                || skinData.wear.slot == GameItem.SkinSlot.ears
                || skinData.wear.slot == GameItem.SkinSlot.nose)
            {
                // Replace glasses
                TryCreateSlot(GameItem.SkinSlot.glasses);
                TryCreateSlot(GameItem.SkinSlot.ears);
                TryCreateSlot(GameItem.SkinSlot.nose);
                EquippingSkins[GameItem.SkinSlot.glasses] = null;
                EquippingSkins[GameItem.SkinSlot.ears] = null;
                EquippingSkins[GameItem.SkinSlot.nose] = null;
            }
            EquippingSkins[skinData.wear.slot] = skinData;
            return true;
        }
        /// <summary>
        /// Uses ID 20000, the same ID GetData writes when Character is null.
        /// </summary>
        public bool ChangeCharacter()
        {
            return ChangeCharacter(20000);
        }
        public bool ChangeCharacter(int characterID)
        {
            // A missing or non-character ID returns false and keeps the current character.
            var result = this.GetBag(characterID, true);
            var finded = result as GameItem.CharacterData;
            if (finded == null)
            {
                return false;
            }
            Character = finded;
            return true;
        }
    }
    /// <summary>
    /// Save snapshot built by GetData and read by Init; the constructor parameters set the fields
    /// in the order GetData passes them.
    /// </summary>
    [Serializable]
    public class MyUserDataBasic
    {
        public string UserId;
        public string UserName;
        public int Gold;
        public int VipGiftGold;
        public int UserNowChapterIndex;
        public int UserGoChapterIndex;
        public int UserNowChallengeChapterIndex;
        public int UserGoChallengeChapterIndex;
        public bool IsRemoveAD;
        public bool IsBuyBundle;
        public int Character;
        public int KnifeLight;
        public int LastGetDailyGiftCoinTimeStamp;
        public List<int> EquipingSkins;
        public bool IsVIP;
        public bool IsUnlockUser;
        public float PainHistory;
        public MyUserDataBasic(string userId, string userName, int gold, int vipGiftGold, int userNowChapterIndex, int userGoChapterIndex,
                    int userNowChallengChapterIndex, int userGoChallengeChapterIndex,
                    bool isRemoveAD, int character,
                    int knifeLight, int lastGetDailyGiftCoinTimeStamp, List<int> equipingSkins, bool isVIP, float painHistory, bool isUnlockUser)
        {
            this.UserId = userId;
            this.UserName = userName;
            this.Gold = gold;
            this.VipGiftGold = vipGiftGold;
            this.UserNowChapterIndex = userNowChapterIndex;
            this.UserGoChapterIndex = userGoChapterIndex;
            this.UserNowChallengeChapterIndex = userNowChallengChapterIndex;
            this.UserGoChallengeChapterIndex = userGoChallengeChapterIndex;
            this.IsRemoveAD = isRemoveAD;
            this.Character = character;
            this.KnifeLight = knifeLight;
            this.LastGetDailyGiftCoinTimeStamp = lastGetDailyGiftCoinTimeStamp;
            this.EquipingSkins = equipingSkins;
            this.IsVIP = isVIP;
            this.PainHistory = painHistory;
            this.IsUnlockUser = isUnlockUser;
        }
    }
}
