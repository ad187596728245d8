using System;
using System.Linq;
using com.puzzle.minigame.manager;
using UnityEngine;
using com.puzzle.minigame.bases;
namespace GameItem
{

    /// <summary>
    /// 玩家拥有物状态
    /// </summary>
    public class PlayerGameItemState
    {
        public int itemID;

        public int itemNumber;
        /// <summary>
        /// 此测试数据由玩法获取，单位为秒（s）
        /// </summary>
        public int getTime;
        /// <summary>
        /// 持续时间
        /// </summary>
        public int countDown;
        /// <summary>
        /// Initializes a new instance of the <see cref="GameItem.PlayerGameItemState"/> class.
        /// </summary>
        public PlayerGameItemState()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameItem.PlayerGameItemState"/> class.
        /// </summary>
        /// <param name="itemID">Item I.</param>
        /// <param name="itemNumber">Item number.</param>
        public PlayerGameItemState(int itemID, int itemNumber, int getTime, int countDown)
        {
            this.itemID = itemID;
            this.itemNumber = itemNumber;
            this.getTime = getTime;
            this.countDown = countDown;
        }
    }

    /// <summary>
    /// 物品的基础数据，拥有物体的基本信息
    /// </summary>
    public abstract class BasicGameItemsData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 物品名称
        /// </summary>
        public string itemName;
        /// <summary>
        /// 物品简介
        /// </summary>
        [System.NonSerialized]
        public string introduce;
        /// <summary>
        /// 价格
        /// </summary>
        private int price;
        /// <summary>
        /// 解锁条件
        /// </summary>
        public int unLockLevel;
        /// <summary>
        /// 资源脚本对应名称
        /// </summary>
        public string resourcesName;
        /// <summary>
        /// 归属于哪个类型的物体
        /// </summary>
        public ItemJurisdictionBelone itemJurisdiction;
        /// <summary>
        /// 物体数据状态
        /// </summary>
        [System.NonSerialized]
        public PlayerGameItemState state = new PlayerGameItemState();

        /// <summary>
        /// Gets the game object.
        /// </summary>
        /// <returns>The game object.</returns>
        public abstract GameObject LoadPrefab();

        /// <summary>
        /// Type decides which branch GetIcon and GetDefault take.
        /// </summary>
        public abstract GameItemClassType Type { get; }

        /// <summary>
        /// Returns the default item of a class by its fixed ID: 20000 for characters and 30000 for
        /// blade effects. Costumes have no default. Returns null if the ID is absent or the item
        /// does not fit T.
        /// </summary>
        public static T GetDefault<T>(GameItemClassType type) where T : BasicGameItemsData
        {
            switch (type)
            {
                case GameItemClassType.Character:
                    // FirstOrDefault gives null when no item has the ID. The 'as' cast gives null
                    // when the item is not CharacterData.
                    CharacterData character = Utils.ItemDataBase.GetAll.FirstOrDefault((x) => { return x.ID == 20000; }) as CharacterData;
                    if (character != null)
                    {
                        // 'as T' gives null when T is neither CharacterData nor a base of it.
                        return character as T;
                    }
                    break;
                case GameItemClassType.Dress:
                    //需要无默认数据
                    break;
                // Same lookup for blade effects, using ID 30000.
                case GameItemClassType.KnifeLight:
                    KnifeLightData knifeLight = Utils.ItemDataBase.GetAll.FirstOrDefault((x) => { return x.ID == 30000; }) as KnifeLightData;
                    if (knifeLight != null)
                    {
                        return knifeLight as T;
                    }
                    break;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// data must not be null, because data.Type is read without a check.
        /// </summary>
        public static Sprite GetIcon([JetBrains.Annotations.NotNull] BasicGameItemsData data)
        {
            switch (data.Type)
            {
                case GameItemClassType.Character:
                    // Characters load their head icon through PoolManager directly. Costumes and
                    // blade effects use their own LoadIcon.
                    return MonoSingleton<PoolManager>.instance.LoadSkin<Sprite>(data.resourcesName, E_imgPathType.headIcon);
                case GameItemClassType.Dress:
                    return SkinData.LoadIcon(data);
                case GameItemClassType.KnifeLight:
                    return KnifeLightData.LoadIcon(data);
                default:
                    // Other item classes have no icon.
                    return null;
            }
        }
    }
}
