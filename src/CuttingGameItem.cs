/*
 * Builds and wires the objects of a cutting-game chapter from its config. InitGoods creates each
 * configured item through CreateItem, which registers the item by scene id in a static dictionary,
 * places and scales it, and sets its rigidbody, sort layer and role components. InitGoods then
 * adds a CuttingGameItem to each item, which may freeze it, and binds ropes to their targets by
 * looking up ids in that dictionary. A static list of live CuttingGameItem components lets
 * OnSliceSuccess and TryFreezeItems change the freeze state of all of them at once. The dictionary
 * is created only by InitGoods, so InitGoods must run before InitRope, GetItemById or CreateItem.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Object = UnityEngine.Object;
using DG.Tweening;
using com.puzzle.minigame;
using UnityEngine.EventSystems;
using com.puzzle.minigame.CatActor;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.game;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.model;
using com.puzzle.minigame.views;
using System;
using System.Linq;

public class CuttingGameItem : MonoBehaviour
{
    /// <summary>
    /// Holds the constraints to restore on unfreeze. FreezeAll also means nothing has been saved
    /// yet: TryFreeze copies the body's constraints only while this still holds FreezeAll, so a
    /// second freeze does not overwrite the saved value with FreezeAll.
    /// </summary>
    private RigidbodyConstraints2D _originConstrain = RigidbodyConstraints2D.FreezeAll;

    /// <summary>
    /// Set from the chapter config by Init and set by every TryFreeze; TryUnFreeze acts only on
    /// items where it is true.
    /// </summary>
    private bool freezeAtStart = false;

    /// <summary>
    /// Each component adds itself in Awake and removes itself in OnDestroy, so the static freeze
    /// loops reach only components still alive.
    /// </summary>
    private static readonly List<CuttingGameItem> _allActive = new List<CuttingGameItem>();
    /// <summary>
    /// Maps ItemIdInScene to the created object. Each InitGoods call replaces it with an empty
    /// dictionary, dropping the entries of the previous chapter.
    /// </summary>
    private static Dictionary<int, GameObject> _allActiveGoods;

    void Awake()
    {
        _allActive.Add(this);
    }

    void OnDestroy()
    {
        _allActive.Remove(this);
    }

    /// <summary>
    /// Reads the current chapter's freezeStart, so the chapter data must already be loaded when the
    /// component is added.
    /// </summary>
    public void Init()
    {
        freezeAtStart = Model<CuttingGameData>.Instance.CurrentChapterData.basicConfig.freezeStart;

        if(freezeAtStart)
        {
            TryFreeze();
        }
    }

    /// <summary>
    /// The two checks together restore constraints only when freezeAtStart and isChangeFreeze are
    /// both true. freezeAtStart stays true afterwards, so a later freeze and unfreeze still work.
    /// </summary>
    void TryUnFreeze(bool isChangeFreeze = true)
    {
        if(freezeAtStart && !isChangeFreeze) return;
        if(!freezeAtStart)
        {
            return;
        }

        Rigidbody2D r = GetComponent<Rigidbody2D>();
        if (null != r)
        {
            r.constraints = _originConstrain;
        }
    }

    /// <summary>
    /// Setting the flag here lets a later unfreeze release items that were not frozen at start.
    /// </summary>
    void TryFreeze()
    {
        freezeAtStart = true;
        Rigidbody2D r = GetComponent<Rigidbody2D>();
        if (r != null)
        {
            if (_originConstrain == RigidbodyConstraints2D.FreezeAll)
            {
                _originConstrain = r.constraints;
            }
            r.constraints = RigidbodyConstraints2D.FreezeAll;
        }
    }

    /// <summary>
    /// Every successful slice releases all live items, whatever firstSlice says.
    /// </summary>
    public static void OnSliceSuccess(bool firstSlice)
    {
        TryUnFreezeItems();
    }

    /// <summary>
    /// Passing false leaves every item as it is, because TryUnFreeze restores only when the flag is
    /// true.
    /// </summary>
    public static void TryUnFreezeItems(bool isChangeFreeze = true)
    {
        foreach (CuttingGameItem item in _allActive)
        {
            item.TryUnFreeze(isChangeFreeze);
        }
    }

    public static void TryFreezeItems()
    {
        foreach (CuttingGameItem item in _allActive)
        {
            item.TryFreeze();
        }
    }

    /// <summary>
    /// Returns null for ids that were never created, such as duplicates or items whose prefab
    /// failed to load.
    /// </summary>
    static GameObject GetItemById(int id)
    {
        if (_allActiveGoods.ContainsKey(id))
        {
            return _allActiveGoods[id];
        }
        return null;
    }

    /// <summary>
    /// Returns the first config entry with a matching scene id, or null when none matches.
    /// </summary>
    static ChapterConfig.GameItemConfig.ItemInfoConfig GetItemConfigBySceneId(int id)
    {
        ChapterConfig.ChapterConfigData chapterCfg = Model<CuttingGameData>.Instance.CurrentChapterData;
        return chapterCfg.itemConfig.ItemsInfo.FirstOrDefault(x => x.ItemIdInScene == id);
    }

    /// <summary>
    /// An id already used, or an item that fails to load, makes CreateItem return null, and that
    /// entry gets no CuttingGameItem. Only ropes whose first target is not the player are bound
    /// here; player ropes wait for InitAllRope.
    /// </summary>
    public static void InitGoods()
    {
        ChapterConfig.ChapterConfigData curCcd = Model<CuttingGameData>.Instance.CurrentChapterData;
        _allActiveGoods = new Dictionary<int, GameObject>();

        foreach (ChapterConfig.GameItemConfig.ItemInfoConfig conf in curCcd.itemConfig.ItemsInfo)
        {
            GameObject item = CreateItem(conf);
            if (null == item)
            {
                continue;
            }

            var script = item.AddComponent<CuttingGameItem>();
            script.Init();
        }

        InitRope(false);
    }

    /// <summary>
    /// Binds both sets. After InitGoods, this runs rope.Init on the non-player ropes a second time.
    /// </summary>
    public static void InitAllRope()
    {
        InitRope(false);
        InitRope(true);
    }

    /// <summary>
    /// A config entry is handled only when whether its first attach target has a Character matches
    /// isPlayer.
    /// </summary>
    public static void InitRope(bool isPlayer)
    {
        ChapterConfig.ChapterConfigData curCcd = Model<CuttingGameData>.Instance.CurrentChapterData;
        foreach (ChapterConfig.GameItemConfig.ItemInfoConfig conf in curCcd.itemConfig.ItemsInfo)
        {
            System.Text.StringBuilder bindInfo = new System.Text.StringBuilder();
            bool hasPlayer = false;
            // Only the first attach id is checked, because of the break. A skipped first object
            // holds no player.
            foreach(int attachItemId in conf.AttachItemID)
            {
                GameObject attachGameObj = GetItemById(attachItemId);
                Character p = attachGameObj != null ? attachGameObj.GetComponent<Character>() : null;
                if(p != null)
                {
                    hasPlayer = true;
                }
                break;
            }

            if(hasPlayer != isPlayer)
                continue;

            foreach(int attachId in conf.AttachItemID)
            {
                bindInfo.AppendFormat("[{0}]", attachId);
                // The rope is the config item itself, looked up again for every attach id; a skipped
                // one binds nothing.
                GameObject ropeObj = GetItemById(conf.ItemIdInScene);
                MyRope rope = null != ropeObj ? ropeObj.GetComponent<MyRope>() : null;

                if (null != rope)
                {
                    var renderer = rope.GetComponent<Renderer>();
                    // The rope's renderer is put in the default group at order 0, once for each
                    // attach id.
                    Model<LayerManager>.Instance.SetLayer(renderer, LayerGroup.Default, 0);

                    GameObject attachObj = null;

                    attachObj = GetItemById(attachId);


                    if (null != attachObj)
                    {
                        MyRope ropeChild = attachObj.GetComponent<MyRope>();
                        if (ropeChild != null)
                        {
                            ropeChild.HideLineSprite();
                        }
                        
                        // The second argument tells rope.Init whether the target is not itself a
                        // rope; a rope target also has its line sprite hidden first.
                        rope.Init(attachObj, ropeChild == null);
                        Rigidbody2D attachRigid = attachObj.GetComponent<Rigidbody2D>();
                        if (null != attachRigid)
                        {
                            // A bound target loses all its constraints and swings freely on the
                            // rope; one still frozen until the first cut gets them at its unfreeze.
                            CuttingGameItem frozen = attachObj.GetComponent<CuttingGameItem>();
                            if (null != frozen && frozen.freezeAtStart && attachRigid.constraints == RigidbodyConstraints2D.FreezeAll)
                                frozen._originConstrain = RigidbodyConstraints2D.None;
                            else
                                attachRigid.constraints = RigidbodyConstraints2D.None;
                        }
                    }

                    // The target's renderer also goes to order 0, even when it has no rigidbody.
                    Renderer attachRenderer = attachObj != null ? attachObj.GetComponent<Renderer>() : null;
                    if (attachRenderer != null)
                    {
                        Model<LayerManager>.Instance.SetLayer(attachRenderer, LayerGroup.Default, 0);
                    }
                }
            }

        }
    }

    /// <summary>
    /// Returns null when the config is null, its scene id is already taken, a player is asked for
    /// while the game view is closed, or no prefab is found. Otherwise it returns the new instance,
    /// already registered, placed, given physics and given its role in the game data.
    /// </summary>
    public static GameObject CreateItem(ChapterConfig.GameItemConfig.ItemInfoConfig itemInfo)
    {
        if (itemInfo == null)
        {
            DebugTools.LogError(string.Format("CuttingGame CreateItem ItemInfoConfig = nil"));
            return null;
        }
        // Keeps the first item for a scene id; later duplicates are skipped.
        if (_allActiveGoods.ContainsKey(itemInfo.ItemIdInScene))
        {
            return null;
        }

        string typePath = Utils.GetTypePath(itemInfo.Type);
        GameObject item;
        // Character and VanishGameGoods are added to the loaded character prefab itself, and the
        // Instantiate call further down copies them into the instance.
        if (itemInfo.Type == ChapterConfig.GameItemConfig.ItemType.Player)
        {
            // The player is created only while the CuttingGame view is open.
            if (!BaseView<CuttingGame>.instance.isOpenView)
            {
                return null;
            }

            GameObject prefab = Model<MyUserData>.Instance.Character.LoadPrefab();
            Character character = prefab.GetComponent<Character>();
            if (null == character)
            {
                character = prefab.AddComponent<Character>();
            }
            if (null == prefab.GetComponent<VanishGameGoods>())
            {
                prefab.AddComponent<VanishGameGoods>();
            }
            prefab.GetComponent<VanishGameGoods>().type = GoodsType.AnotherLayer;
            item = prefab;

        }
        else if (itemInfo.Type == ChapterConfig.GameItemConfig.ItemType.Enemy)
        {
            //      取得上一个进度的游戏，需要制作敌人的种类，并把敌人的资源名称进行替换
            string enemyName = string.Empty;
            // "monkey" keeps its own name. Other enemies are renamed by the chapter target: Food
            // and Character both use the character's GetTargetLike, KeyAndDoor uses "key", and any
            // other target keeps the config name.
            if (itemInfo.ItemName == "monkey")
            {
                enemyName = itemInfo.ItemName;
            }
            else
            {
                switch (Model<CuttingGameData>.Instance.GetTargetType)
                {
                    case ChapterConfig.ChapterTargetType.Food:
                        enemyName = Model<MyUserData>.Instance.Character.GetTargetLike();
                        break;
                    case ChapterConfig.ChapterTargetType.Character:
                        enemyName = Model<MyUserData>.Instance.Character.GetTargetLike();
                        break;
                    case ChapterConfig.ChapterTargetType.KeyAndDoor:
                        enemyName = "key";
                        break;
                    default:
                        enemyName = itemInfo.ItemName;
                        break;
                }
            }
            item = PoolManager.instance.LoadGameItem(ChapterConfig.GameItemConfig.ItemType.Enemy, enemyName);
        }
        else
        {

            // Other types load from Resources at prefabs/goods/<type path>/<item name>.
            item = Resources.Load("prefabs/goods/" + typePath + "/" + itemInfo.ItemName) as GameObject;
        }
        if (null == item)
        {
            DebugTools.LogError(string.Format("CuttingGame Create item not find [{0}]", itemInfo.ItemName));
            return null;
        }
        if (itemInfo.Type == ChapterConfig.GameItemConfig.ItemType.Enemy)
        {
            // Each enemy overwrites this position, so the last enemy created sets it.
            Model<CuttingGameData>.Instance.MaskAppear = new Vector3(itemInfo.PositionX, itemInfo.PositionY);
        }
        // The id is registered only after a prefab was found, so a failed load leaves the id free
        // for a later entry.
        item = Object.Instantiate(item);
        _allActiveGoods.Add(itemInfo.ItemIdInScene, item);

        MonoSingleton<CutGameGit>.instance.AddGoods(item);

        item.transform.position = new Vector3(itemInfo.PositionX, itemInfo.PositionY);
        item.transform.localScale = new Vector3(itemInfo.LocalScaleX, itemInfo.LocalScaleY);
        item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, itemInfo.AngleZ));
        item.gameObject.name = itemInfo.ItemName;

        // A SpriteRenderer is preferred, then any Renderer, sorted by the config's SortInLayer.
        Renderer Rs = item.GetComponent<SpriteRenderer>();
        
        if (Rs == null)
        {
            Rs = item.GetComponent<Renderer>();
        }
        Model<LayerManager>.Instance.SetLayer(Rs, LayerGroup.Default, itemInfo.SortInLayer);
        VanishGameGoods cutGameGoods = item.GetComponent<VanishGameGoods>();
        var ritem = item.GetComponent<Rigidbody2D>();
        // Kinematic items and joint parents are not moved by gravity, and neither are their child
        // bodies. They and fixed-position items get their body here when the prefab has none.
        if (null == ritem && (item.tag == "FixedItem" || itemInfo.Type == ChapterConfig.GameItemConfig.ItemType.JointParent || itemInfo.FixedPosition))
        {
            ritem = item.AddComponent<Rigidbody2D>();
        }
        // Kinematic also spreads to every child body.
        if (item.tag == "FixedItem" || itemInfo.Type == ChapterConfig.GameItemConfig.ItemType.JointParent)
        {
            ritem.bodyType = RigidbodyType2D.Kinematic;
            foreach (Rigidbody2D child in item.GetComponentsInChildren<Rigidbody2D>())
            {
                child.bodyType = RigidbodyType2D.Kinematic;
            }
        }
        // Fixed-position items get all constraints frozen; AnotherLayer goods, which include the
        // player, become Static instead.
        if (itemInfo.FixedPosition)
        {
            ritem.constraints = RigidbodyConstraints2D.FreezeAll;

            if (null != cutGameGoods && cutGameGoods.type == GoodsType.AnotherLayer)
            {
                ritem.bodyType = RigidbodyType2D.Static;
            }
        }
        // The rotation speed is applied only when the object has a Gear.
        if (Mathf.Abs(itemInfo.SelfRotateSpeed) > 0)
        {
            if (item.GetComponent<Gear>())
            {
                item.GetComponent<Gear>().rotatespeed = itemInfo.SelfRotateSpeed;
            }
        }
        // Enemies take their patrol settings through the Enemy fields below instead of a Patrol
        // component.
        if (itemInfo.PatrolEnable && itemInfo.Type != ChapterConfig.GameItemConfig.ItemType.Enemy)
        {
            item.AddComponent<Patrol>().Init(itemInfo);
        }

        if (itemInfo.Type == ChapterConfig.GameItemConfig.ItemType.Enemy)
        {
            Enemy enemy = item.GetComponent<Enemy>();
            if (enemy != null)
            {
                enemy.m_duration = itemInfo.PatrolCompleteTime;
                enemy.m_interval = itemInfo.PatrolDelay;
                enemy.m_targetPosition = new Vector3(itemInfo.PatrolToX, itemInfo.PatrolToY);
                enemy.m_isPatrol = itemInfo.PatrolEnable;
                enemy.m_power = itemInfo.PatrolAttackPower;
                enemy.m_attackAngle = itemInfo.PatrolAttackAngle;
            }
        }

        // Other items get their body only at this point, after the patrol settings above have been
        // applied.
        if (null == ritem)
        {
            ritem = item.AddComponent<Rigidbody2D>();
        }
        // Mass is scaled by Utils.GetMassScale for every type except Enemy and Player.
        if (itemInfo.Type == ChapterConfig.GameItemConfig.ItemType.Enemy || itemInfo.Type == ChapterConfig.GameItemConfig.ItemType.Player)
        {
        }
        else
        {
            ritem.mass *= Utils.GetMassScale(ritem.transform);
        }

        if (itemInfo.Type == ChapterConfig.GameItemConfig.ItemType.Decorate)
        {
            // Decorate items lose their body and collider. Unity's Destroy takes effect at the end
            // of the frame, so the steps below still see the components.
            GameObject.Destroy(item.GetComponent<Rigidbody2D>());
            GameObject.Destroy(item.GetComponent<Collider2D>());
        }
        if (itemInfo.Type == ChapterConfig.GameItemConfig.ItemType.Player)
        {
            // The player is scaled by PlayerAnimationScale and sorted at order 2, overriding the
            // config's SortInLayer.
            item.transform.localScale = item.transform.localScale * GameConsts.PlayerAnimationScale;
            Model<LayerManager>.Instance.SetLayer(Rs, LayerGroup.Default, 2);
        }
        // Enemies in Character-target chapters, and any item named "monkey", get the same scale.
        // The monkey sorts at order 1 and the others at 2.
        if ((itemInfo.Type == ChapterConfig.GameItemConfig.ItemType.Enemy && Model<CuttingGameData>.Instance.GetTargetType == ChapterConfig.ChapterTargetType.Character) ||
            itemInfo.ItemName == "monkey")
        {
            item.transform.localScale = item.transform.localScale * GameConsts.PlayerAnimationScale;
            int layer = 2;
            if (itemInfo.ItemName == "monkey")
            {
                layer = 1;
            }
            Model<LayerManager>.Instance.SetLayer(Rs, LayerGroup.Default, layer);
        }
        // Items that are neither enemy nor player and have a non-zero IsAttacker get an
        // AttackComponent of type attacks.
        if (itemInfo.Type != ChapterConfig.GameItemConfig.ItemType.Enemy)
        {
            if (itemInfo.Type == ChapterConfig.GameItemConfig.ItemType.Player)
            {
            }
            else if (itemInfo.IsAttacker != 0)
            {
                AttackComponent ac = item.AddComponent<AttackComponent>();
                ac.m_type = E_collisionType.attacks;
            }
        }

        // Stores the player, the monkey as m_enemy and any other enemy as m_target; a later item
        // of the same kind replaces the earlier one.
        switch (itemInfo.Type)
        {
            case ChapterConfig.GameItemConfig.ItemType.Player:
                Model<CuttingGameData>.Instance.m_player = item;
                break;
            case ChapterConfig.GameItemConfig.ItemType.Enemy:
                if (itemInfo.ItemName == "monkey")
                {
                    Model<CuttingGameData>.Instance.m_enemy = item;
                }
                else
                {
                    Model<CuttingGameData>.Instance.m_target = item;
                }
                break;
            default:
                break;
        }
        return item;
    }
}
