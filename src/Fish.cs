/*
 * Handles the goal object. When a Character touches it, the game view's buttons are disabled and a
 * win sound plays. Both bodies are then frozen and placed side by side with a particle effect, and
 * the base victory flow starts. On Start it swaps its default model for one chosen by the
 * character's liked target and the level's target type. GetGameTargetPrefab loads the goal item
 * prefab that matches the target type.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.game;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.views;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Fish : BasicTarget
{
    private GameObject _player;

    protected override void OnCollisionOnce(GameObject cat)
    {
        // Stored before the animation runs, because the animation returns early without a player.
        _player = cat.gameObject;
        
        var IsDebug = true;
        if (IsDebug)
        {
            // Each button in the game view is disabled, so none responds during the victory
            // sequence.
            var btns = BaseView<CuttingGame>.instance.ViewRoot.GetComponentsInChildren<Button>();
            foreach (var btn in btns)
            {
                btn.enabled = false;
            }
        }

        MonoSingleton<AudioManager>.instance.PlayEffectMusic("Sfx_Win", true);
        // animation
        PlayVictoryAnimation();
        // Starts the screenshot, mask and view flow, and BasicTarget lets this start only once.
        Victory();
    }

    private void Start()
    {
        SwitchGameTargetShowStyle();
    }
    
    /// <summary>
    /// 關卡目標顯示切換
    /// </summary>
    private void SwitchGameTargetShowStyle()
    {
        // An empty name leaves the prefab's default model in place.
        var targetImageName = Model<MyUserData>.Instance.Character.GetTargetLike();
        if (string.IsNullOrEmpty(targetImageName))
            return;

        var target = gameObject;
        var targetType = Model<CuttingGameData>.Instance.GetTargetType;
        var modelObj = target.transform.Find("T_Fish");
        if (modelObj)
        {
            // Once a name is found, the T_Fish child is removed whatever the target type, and
            // KeyAndDoor adds no replacement.
            Destroy(modelObj.gameObject);
        }

        Transform showObj = target.transform.Find("Show");
        if (null == showObj)
        {
            // A missing Show child is created, so a character model has a parent.
            showObj = new GameObject("Show").transform;
            showObj.transform.SetParent(transform);
        }
        else
        {
            // Children are destroyed immediately so the new model is not shown next to the old one
            // for a frame; the loop runs over a copy, as each destroy shifts the children.
            foreach (Transform child in showObj.Cast<Transform>().ToArray())
            {
                if (child == showObj)
                    continue;
                DestroyImmediate(child.gameObject);
            }
        }

        switch (targetType)
        {
            // 食物
            case ChapterConfig.ChapterTargetType.Food:
                var t = MonoSingleton<PoolManager>.instance.LoadPrefab<GameObject>($"target/{targetImageName}");
                if (null != t)
                {
                    // Food models go straight under the target rather than under Show.
                    Instantiate(t, target.transform);
                }

                break;
            // 角色
            case ChapterConfig.ChapterTargetType.Character:
                var c = MonoSingleton<PoolManager>.instance.LoadPrefab<GameObject>($"character/{targetImageName}");
                if (null != c)
                {
                    Instantiate(c, showObj);
                }

                break;
            // 鑰匙門勾子
            case ChapterConfig.ChapterTargetType.KeyAndDoor:
                break;
        }
    }

    /// <summary>
    /// 獲得關卡目標內容
    /// </summary>
    /// <returns></returns>
    public static GameObject GetGameTargetPrefab()
    {
        var targetImageType = Model<CuttingGameData>.Instance.GetTargetType;
        
        // The name stays fish for any target type that is not listed.
        var prefabName = "fish";
        switch (targetImageType)
        {
            // 食物
            case ChapterConfig.ChapterTargetType.Food:
                prefabName = "fish";
                break;
            // 角色
            case ChapterConfig.ChapterTargetType.Character:
                prefabName = "character";
                break;
            // 鑰匙門勾子
            case ChapterConfig.ChapterTargetType.KeyAndDoor:
                prefabName = "keyAndDoor";
                break;
        }

        return MonoSingleton<PoolManager>.instance.LoadGameItem(ChapterConfig.GameItemConfig.ItemType.Enemy,
            prefabName);
    }

    private void TryFreezeR2D(GameObject go)
    {
        var r2d = go.GetComponent<Rigidbody2D>();
        // Static bodies are skipped, and other bodies are frozen in position and rotation.
        if (null != r2d && r2d.bodyType != RigidbodyType2D.Static)
            r2d.constraints = RigidbodyConstraints2D.FreezeAll;
    }

    private void PlayVictoryAnimation()
    {
        if (null == _player)
            return;
        var target = gameObject;
        var pos = target.transform.position;
        TryFreezeR2D(_player);
        TryFreezeR2D(target);

        // 生成愛愛
        var prefab = MonoSingleton<PoolManager>.instance.LoadEffects<GameObject>("WIN_love");
        var offset = Vector2.up * 0.5f;
        if (null != prefab)
        {
            prefab = Instantiate(prefab);
            MonoSingleton<CutGameGit>.instance.AddGoods(prefab);
            // The effect is placed half a unit above the target's position.
            prefab.transform.position = pos + (Vector3) offset;
            var p = prefab.GetComponent<ParticleSystem>();
            if (null != p)
            {
                p.Play();
            }
        }

        // Both objects are set upright and placed 0.6 apart around the target's old position. A
        // target at x=2 puts the player at 1.7 and the target at 2.3.
        _player.transform.rotation = Quaternion.identity;
        target.transform.rotation = Quaternion.identity;
        _player.transform.position = pos - new Vector3(0.3f, 0, 0);
        target.transform.position = pos + new Vector3(0.3f, 0, 0);
    }
}
