/*
 * Describes a playable character item: which prefab it uses, which target-effect name goes with
 * each chapter target type, and how the scene's target object is swapped. LoadPrefab falls back to
 * the default character when the player's bag lacks this item and it is not the default resource;
 * otherwise it caches the pooled prefab on the instance. ToggleTarget replaces the current Target
 * in the scene with a newly instantiated prefab for the requested target type, placed where the
 * old one was.
 */
using com.puzzle.minigame.CatActor;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.game;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using UnityEngine;
namespace GameItem
{
    /// <summary>
    /// 角色物件数据，用于设置角色的自身属性
    /// </summary>
    [System.Serializable]
    public class CharacterData : BasicGameItemsData
    {
        public static string DefaultPlayerResourcesName = "Cat";

        /// <summary>
        /// 当前形态下的光效prefab资源
        /// </summary>
        public string[] targetResourcesNameList;
        /// <summary>
        /// 游戏内物品是否已经实例，防止重复实例化
        /// </summary>
        private GameObject instance;
        /// <summary>
        /// Initializes a new instance of the <see cref="GameItem.CharacterData"/> class.
        /// </summary>
        public CharacterData()
        {

        }

        public override GameItemClassType Type
        {
            get
            {
                return GameItemClassType.Character;
            }
        }

        /// <summary>
        /// Toggles the target.
        /// </summary>
        /// <returns>The target.</returns>
        /// <param name="type">Type.</param>
        private GameObject ToggleTarget(ChapterConfig.ChapterTargetType type)
        {
            // Reuses the scene's Target if one exists. Otherwise a fish enemy is instantiated and
            // registered with CutGameGit so its transform can be read below.
            Target target = GameObject.FindObjectOfType<Target>();

            GameObject targetObj = null != target ? target.gameObject : null;

            if (null == target)
            {
                targetObj = PoolManager.instance.LoadGameItem(ChapterConfig.GameItemConfig.ItemType.Enemy, "fish");
                targetObj = GameObject.Instantiate(targetObj);
                CutGameGit.instance.AddGoods(targetObj);
            }
            Vector2 pos = Vector2.zero;
            Quaternion rot = Quaternion.identity;
            Transform parent;
            Vector2 scale = Vector2.one;
            if (null != targetObj)
            {
                pos = targetObj.transform.position;
                rot = targetObj.transform.rotation;
                parent = targetObj.transform.parent;
                scale = targetObj.transform.localScale;
                // The old object is destroyed at once after its position, rotation, parent and
                // local scale are copied, so it is gone before the replacement is created.
                GameObject.DestroyImmediate(targetObj);
            }
            else
            {
                Debug.LogError("Not Find Fish");
                return null;
            }

            string Name = string.Empty;
            // Food maps to the fish prefab and Character to the character prefab; any other type
            // leaves Name empty.
            switch (type)
            {
                case ChapterConfig.ChapterTargetType.Food:
                    Name = "fish";
                    break;
                case ChapterConfig.ChapterTargetType.Character:
                    Name = "character";
                    break;
                default:
                    break;
            }

            GameObject newTarget = PoolManager.instance.LoadGameItem(ChapterConfig.GameItemConfig.ItemType.Enemy, Name);
            if (null != newTarget)
            {
                newTarget = GameObject.Instantiate(newTarget, pos, rot);
                // Parent and local scale are restored only when the old target had a parent;
                // otherwise the new object keeps its own scale.
                if (null != parent)
                {

                    newTarget.transform.SetParent(parent);
                    newTarget.transform.localScale = scale;
                }
            }

            return newTarget;
        }

        public string GetTargetLike()
        {
            ChapterConfig.ChapterTargetType type = Model<CuttingGameData>.Instance.GetTargetType;
            int id = (int)type;
            string resName = string.Empty;
            // The target type's enum value is the array index, so a type whose value is 1 reads
            // targetResourcesNameList[1]. A value past the end logs an error and returns an empty
            // string.
            if (id < targetResourcesNameList.Length)
            {
                resName = targetResourcesNameList[id];
            }
            else
            {
                Debug.LogErrorFormat("NotFind targetPrefabName Resources itemName = {0}", itemName);
                return string.Empty;
            }


            return resName;
        }

        public static GameObject LoadPrefab(CharacterData data)
        {
            return PoolManager.instance.LoadGameItem(ChapterConfig.GameItemConfig.ItemType.Player, data.resourcesName);
        }

        public override GameObject LoadPrefab()
        {
            // Characters not in the bag fall back to the default character, except the one whose
            // resourcesName is Cat, which loads itself.
            if (null == Model<MyUserData>.Instance.GetBag(ID, true) && resourcesName != CharacterData.DefaultPlayerResourcesName)
            {
                //默认猫
                CharacterData data = GameItem.BasicGameItemsData.GetDefault<CharacterData>(GameItemClassType.Character);
                if (null != data)
                {
                    return data.LoadPrefab();
                }

            }

            // Caches the pooled prefab on this data object so repeated calls do not go back to
            // PoolManager.
            if (null == instance)
            {
                instance = CharacterData.LoadPrefab(this);
            }


            return instance;
        }
    }

}
