/*
 * Builds one list of every game item (skins, characters and knife lights) with each item's player
 * state attached, and answers filtered queries over that list. InitByHistory stores the saved
 * states and calls Init, which reads the wear info and then adds the characters and knife lights.
 * Skins are added inside the DressData callback: skinData is rebuilt from the dress rows, and each
 * skin is matched to its wear info by sprite name. Init ends by filling _cheacker, which maps each
 * SearchType to a predicate; WhereAnd, WhereOr and SearchByItemType combine these predicates over
 * GetAll.
 */
using GameItem;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.tools;
using com.puzzle.minigame.framework.models;

[System.Serializable]
public class GameItemDataBase : MonoBehaviour {
    [SerializeField, Tooltip("游戏皮肤数据")]
    public List<SkinData> skinData;
    [SerializeField, Tooltip("游戏角色数据")]
    public List<CharacterData> characterData;
    [SerializeField, Tooltip("游戏刀光数据")]
    public List<KnifeLightData> knifeLightData;
    /// <summary>
    /// Filled at the end of Init; WhereAnd and WhereOr look up their predicates here by key.
    /// </summary>
    Dictionary<SearchType, CheackHandler> _cheacker;

    List<BasicGameItemsData> _allItemDataBase;
    PlayerGameItemStateDataBase _playerGameItemStateDataBase;

    public List<BasicGameItemsData> GetAll {
        get {
            return _allItemDataBase;
        }
    }
    public List<BasicGameItemsData> Where(Func<BasicGameItemsData, bool> select) {
        // Before Init has built the list, Where logs an error and returns an empty list instead of
        // a query result.
        if (GetAll == null) {
            Debug.LogError("you call GameItem DataBase Too fast!!");
            return new List<BasicGameItemsData>();
        }
        return GetAll.Where(select).ToList();
    }

    public BasicGameItemsData FirstOrDefault(Func<BasicGameItemsData, bool> select) {
        return GetAll.FirstOrDefault(select);
    }
    public List<BasicGameItemsData> WhereAnd(params SearchType[] serach) {
        return Where(item => {
            // The result starts true and is ANDed with each predicate, so an empty search list
            // matches every item; IsHat plus IsEternal keeps only eternal hats.
            var result = true;
            foreach (var searchType in serach)
                result &= _cheacker[searchType](item);
            return result;
        });

    }
    public List<BasicGameItemsData> WhereOr(params SearchType[] serach) {
        return Where(item => {
            // The result starts false and is ORed with each predicate, so an empty search list
            // matches nothing.
            var result = false;
            foreach (var searchType in serach)
                result |= _cheacker[searchType](item);
            return result;
        });

    }
    public List<BasicGameItemsData> SearchByItemType(ItemType type) {
        switch (type) {
            case ItemType.Character:
                return WhereAnd(SearchType.IsCharacter);
            case ItemType.Face:
                // Face items are skins whose wear slot is glasses, nose or ears.
                return WhereOr(SearchType.IsGlass, SearchType.IsNose, SearchType.IsEar);
            case ItemType.Knife:
                return WhereAnd(SearchType.IsKnife);
            case ItemType.Hat:
                return WhereAnd(SearchType.IsHat);
            default:
                // An item type without a case returns null, not an empty list.
                return null;
        }
    }

    public PlayerGameItemStateDataBase GetAllItemBelongState {
        get {
            return new PlayerGameItemStateDataBase(GetAll);
        }
    }
    public void InitByHistory(PlayerGameItemStateDataBase _PlayerGameItemStateDataBase) {
        _playerGameItemStateDataBase = _PlayerGameItemStateDataBase;
        Init();
    }

    public void Init() {
        // With no saved history, an empty state base is used, so every item falls back to a new
        // default state in Init<T>.
        if (_playerGameItemStateDataBase == null) {
            Debug.LogError("Item Data base not find item state information");
            _playerGameItemStateDataBase = new PlayerGameItemStateDataBase();
        }
        List<SkinWearInfo> wears = MonoSingleton<CSVTools>.instance.GetLoader<SkinWearLoader>(CSVTools.Loader.WearDataLoader).wears;

        _allItemDataBase = new List<BasicGameItemsData>();
        // Skins join _allItemDataBase inside this callback. When DressData already holds cached
        // rows, the callback runs at once, so skins come before characters and knife lights;
        // otherwise their timing depends on when CSVTools calls back.
        DressData.Instance.GetData(_data => {
            // Rebuilding from the dress rows replaces any skin entries already held in the
            // serialized list.
            skinData.Clear();
            foreach (var item in _data) {
                SkinData d = new SkinData();
                d.ID = item.id;
                d.itemJurisdiction = item.itemJurisdiction;
                d.itemName = item.path;
                // The CSV name column becomes both the display name and the resource name; the
                // resource name is the key matched against wear sprite names below.
                d.resourcesName = item.path;
                d.unLockLevel = item.unlockLevel;

                skinData.Add(d);
            }
            Init(skinData, _allItemDataBase);
            foreach (var item in skinData) {
                // The first wear with the same sprite name wins. A skin with no match keeps a null
                // wear, which IsHat logs and the slot checks treat as no match.
                SkinWearInfo wear = wears.FirstOrDefault(x => {
                    return x.spriteName == item.resourcesName;
                });
                if (wear != null) {
                    item.wear = wear;
                    continue;
                }
                Debug.LogError("Init Default");

            }
        });

        Init(characterData, _allItemDataBase);
        Init(knifeLightData, _allItemDataBase);

        _cheacker = new Dictionary<SearchType, CheackHandler>();
        // Owned means itemNumber above zero and countDown exactly -1; the single & evaluates both
        // sides but gives the same result as &&.
        _cheacker.Add(SearchType.Belong, x => x.state.itemNumber > 0 & x.state.countDown == -1);
        _cheacker.Add(SearchType.NotBelong, x => {
            // itemNumber 0 counts as not owned, and itemNumber 1 with countDown 30 also counts as
            // not owned. itemNumber 1 with countDown 0 matches neither Belong nor NotBelong.
            if (x.state.itemNumber == 0)
                return true;
            if (x.state.itemNumber > 0 && x.state.countDown > 0)
                return true;
            return false;
        });
        _cheacker.Add(SearchType.IsEternal, x => x.itemJurisdiction == ItemJurisdictionBelone.Eternal);
        _cheacker.Add(SearchType.IsVIPOnly, x => x.itemJurisdiction == ItemJurisdictionBelone.VIP);
        _cheacker.Add(SearchType.IsSimpleItem, x => x.itemJurisdiction == ItemJurisdictionBelone.Simple);
        _cheacker.Add(SearchType.IsHat, x => {
            var sd = x as SkinData;
            if (sd == null) return false;
            // Unlike the glass, nose and ear checks, a missing wear logs an error with the skin ID
            // before returning false.
            if (sd.wear == null) {
                Debug.LogError(x.ID + " skin has not wear info");
                return false;
            }
            return sd.wear.slot == SkinSlot.hat;
        });
        _cheacker.Add(SearchType.IsGlass, x => {
            var sd = x as SkinData;
            if (sd == null || sd.wear == null) return false;
            return sd.wear.slot == SkinSlot.glasses;
        });
        _cheacker.Add(SearchType.IsNose, x => {
            var sd = x as SkinData;
            if (sd == null || sd.wear == null) return false;
            return sd.wear.slot == SkinSlot.nose;
        });
        _cheacker.Add(SearchType.IsEar, x => {
            var sd = x as SkinData;
            if (sd == null || sd.wear == null) return false;
            return sd.wear.slot == SkinSlot.ears;
        });
        // Knife and character tests use the item's class type rather than a wear slot.
        _cheacker.Add(SearchType.IsKnife, x => x.Type == GameItemClassType.KnifeLight);
        _cheacker.Add(SearchType.IsCharacter, x => x.Type == GameItemClassType.Character);
    }

    private void Init<T>(List<T> itemData, List<BasicGameItemsData> cumulative = null) where T : BasicGameItemsData {
        foreach (var item in itemData) {
            // Each item takes its saved state by ID, or a fresh default state when none is found.
            item.state = _playerGameItemStateDataBase.Find(item.ID) ?? new PlayerGameItemState(); ;
            if (cumulative != null)
                cumulative.Add(item);
        }
        // Eternal items then get a new PlayerGameItemState(ID, 1, 0, -1), which replaces whatever
        // state was just loaded.
        var defultItem = itemData.Where(item => item.itemJurisdiction == ItemJurisdictionBelone.Eternal);
        foreach (var item in defultItem) //直接添加永久拥有的fshion(皮肤更多是存在被销毁，然后重构后，数据丢包的问题)
            item.state = new PlayerGameItemState(item.ID, 1, 0, -1);
    }
    delegate bool CheackHandler(BasicGameItemsData data);
}
