using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.tools;
using UnityEngine;
using UnityEngine.UI;

namespace GameItem
{
    /// <summary>
    /// 服装物体数据
    /// </summary>
    [System.Serializable]
    public class SkinData : BasicGameItemsData
    {
        public SkinWearInfo wear;

        /// <summary>
        /// Initializes a new instance of the <see cref="GameItem.SkinData"/> class.
        /// </summary>
        public SkinData()
        {

        }

        public override GameItemClassType Type
        {
            get
            {
                return GameItemClassType.Dress;
            }
        }

        /// <summary>
        /// Checks whether the skin is worn on one of the given slots.
        /// </summary>
        /// <returns>True if the slot matches.</returns>
        /// <param name="data">Data.</param>
        /// <param name="slot">Slots.</param>
        public static bool CheckSlot(BasicGameItemsData data, SkinSlot[] slot)
        {
            // Null input, non-costume items and costumes without wear info all count as no match.
            if (data == null)
            {
                return false;
            }

            SkinData skin = data as SkinData;
            if (skin == null)
            {
                return false;
            }
            if (skin.wear == null)
            {
                return false;
            }

            // slot must not be null. An empty array returns false.
            foreach (var s in slot)
            {
                if (skin.wear.slot == s)
                {
                    return true;
                }
            }


            return false;
        }
        /// <summary>
        /// Wraps the uiSkin texture in a Sprite that covers the whole texture with a centred pivot.
        /// Returns null for non-costume data or a missing texture.
        /// </summary>
        public static Sprite LoadIcon(BasicGameItemsData basicData)
        {
            SkinData data = basicData as SkinData;
            if (data == null)
            {
                return null;
            }

            Texture2D btnTexture2D = MonoSingleton<PoolManager>.instance.LoadSkin<Texture2D>(basicData.resourcesName, E_imgPathType.uiSkin);
            Sprite btn = null;
            if (null != btnTexture2D)
            {
                // Sprite.Create builds a new Sprite on every call. Nothing is cached.
                btn = Sprite.Create(btnTexture2D, new Rect(0, 0, btnTexture2D.width, btnTexture2D.height), new Vector2(.5f, .5f));
            }

            return btn;
        }

        public override GameObject LoadPrefab()
        {

            // The prefab is loaded from the same uiSkin folder as the icon.
            return MonoSingleton<PoolManager>.instance.LoadSkin<GameObject>(resourcesName, E_imgPathType.uiSkin);

        }
    }

    /// <summary>
    /// 穿戴数据
    /// </summary>
    public class SkinWearInfo
    {

        /// <summary>
        /// This is static, so the path is built once when the class is first used.
        /// </summary>
        public static string fileFullPath = Application.streamingAssetsPath + "/SkinWear.json";
        /// <summary>
        /// identification  标识符
        /// </summary>
        public string spriteName { get; set; }
        /// <summary>
        /// 服装戴在哪个部位
        /// </summary>
        public int type;
        /// <summary>
        /// 服装戴在哪个部位
        /// </summary>
        public SkinSlot slot
        {
            get
            {
                // Casting does not validate, so a type outside SkinSlot gives an unnamed enum
                // value without an error.
                return (SkinSlot)this.type;
            }
        }

        /// <summary>
        /// The local position x.
        /// </summary>
        public float localPosX { get; set; }

        /// <summary>
        /// The local position y.
        /// </summary>
        public float localPosY { get; set; }

        /// <summary>
        /// 角度
        /// </summary>
        public float AngleZ { get; set; }

        /// <summary>
        /// The local scale x.
        /// </summary>
        public float localScaleX { get; set; }

        /// <summary>
        /// The local scale y.
        /// </summary>
        public float localScaleY { get; set; }
    }
}
