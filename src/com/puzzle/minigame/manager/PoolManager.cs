/*
 * Wraps Unity's Resources loading with fixed folder prefixes for sprites, stars, materials, skins,
 * game items, prefabs, effects and level-editor assets, and caches whole sprite folders. PoolInit
 * must run before LoadSprite, because it creates the folder cache; the other loaders go to
 * Resources directly on every call. The methods return whatever Resources yields, so a missing
 * asset comes back as null rather than throwing.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.model;
using System.Collections.Generic;
using UnityEngine;

namespace com.puzzle.minigame.manager
{
    public class PoolManager : MonoSingleton<PoolManager>
    {
        
        private Dictionary<string, Sprite[]> _atlas; //缓存所有图片集

        protected PoolManager() { }

        protected override void Init()
        {
        }

        protected override void DisInit()
        {
        }

        /// <summary>
        /// True once the singleton instance exists, even if PoolInit has not run yet.
        /// </summary>
        public static bool IsReady { get { return null != instance; } }
        /// <summary>
        /// 缓存池初始化
        /// </summary>
        public void PoolInit()
        {
            _atlas = new Dictionary<string, Sprite[]>();

        }

        /// <summary>
        /// 加载通用图片集合里某个图片
        /// </summary>
        /// <param name="fold">图集名路径</param>
        /// <param name="name">图集里某个图片名字</param>
        /// <returns></returns>
        public Sprite LoadSprite(string fold, string name)
        {
            if (!_atlas.ContainsKey(fold))
                _atlas[fold] = instance.LoadAll<Sprite>(fold);
            // An empty name skips the scan and returns null; otherwise a linear search returns the
            // first sprite with a matching name.
            if (name != string.Empty)
                foreach (var item in _atlas[fold])
                {
                    if (item.name == name)
                        return item;
                }
            return null;
        }

        /// <summary>
        /// 加载通用图片集合里某个星
        /// </summary>
        /// <param name="highLight">星是否高亮</param>
        /// <returns>图片集合</returns>
        public Sprite LoadStarIcon(bool highLight)
        {
            string name = "UI_STAR_02";
            // Highlighted stars use UI_STAR_01 and dim ones UI_STAR_02, both under the views
            // folder.
            if (highLight)
                name = "UI_STAR_01";
            return Resources.Load<Sprite>("views/" + name);
        }

        /// <summary>
        /// 加载2D材质球（sprite使用的材质）
        /// </summary>
        /// <param name="matName">材质球名字</param>
        /// <returns>材质球</returns>
        public Material LoadMaterial(string matName)
        {
            return Resources.Load<Material>("materials/" + matName);
        }


        /// <summary>
        /// 加载皮肤    
        /// </summary>
        /// <typeparam name="T">资源类型，一般为Texture2D</typeparam>
        /// <param name="skinName">皮肤名字</param>
        /// <param name="type">名字对应的皮肤类型</param>
        /// <returns>名字对应的资源实体</returns>
        public T LoadSkin<T>(string skinName, E_imgPathType type) where T : UnityEngine.Object
        {
            string path = GameConsts.GetImgPath(type);
            // An empty type path is only logged, and loading goes on with the bare skinName as the
            // path.
            if (path == string.Empty)
                DebugTools.LogError("加载Skin路径不存在");
            path += skinName;
            return Resources.Load<T>(path);
        }


        /// <summary>
        /// 加载游戏道具，如刀，交换器
        /// </summary>
        /// <param name="type">道具路径</param>
        /// <param name="itemName">道具名字</param>
        /// <returns></returns>
        public GameObject LoadGameItem(ChapterConfig.GameItemConfig.ItemType type, string itemName)
        {
            // The path is prefabs/goods/, then the folder Utils.GetTypePath gives for the type,
            // then itemName.
            return Resources.Load<GameObject>("prefabs/goods/" + Utils.GetTypePath(type) + "/" + itemName);
        }

        /// <summary>
        /// 加载prefabs资源
        /// </summary>
        /// <typeparam name="T">预制物体Type</typeparam>
        /// <param name="localPath">本地路径,不包含prefabs路径</param>
        /// <returns>返回名字对应的预制物体</returns>
        public T LoadPrefab<T>(string localPath) where T : UnityEngine.Object
        {
            return Resources.Load<T>("prefabs/" + localPath);
        }


        /// <summary>
        /// 加载特效资源
        /// </summary>
        /// <typeparam name="T">预制物体Type</typeparam>
        /// <param name="localPath">本地路径,不包含effects路径</param>
        /// <returns>返回名字对应的预制物体</returns>
        public T LoadEffects<T>(string localPathNames) where T : UnityEngine.Object
        {
            return Resources.Load<T>("effects/Prefabs/" + localPathNames);
        }

        /// <summary>
        /// 加载游戏编辑的物体
        /// </summary>
        /// <typeparam name="T">预制物体Type</typeparam>
        /// <param name="localPath">本地路径,不包含prefabs路径</param>
        /// <returns>返回名字对应的预制物体</returns>
        public T LoadEditorItem<T>(string localPath) where T : UnityEngine.Object
        {
            // Uses the non-generic Load with an as-cast, so an asset at this path of another type
            // yields null.
            return Resources.Load("levelEditor/" + localPath) as T;
        }

        public T[] LoadAll<T>(string path) where T : UnityEngine.Object
        {
            // Returns an empty array, not null, when the folder holds nothing of type T.
            return Resources.LoadAll<T>(path);
        }
    }
}
