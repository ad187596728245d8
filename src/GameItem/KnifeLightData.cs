/*
 * Knife-light item data, with KnifeLight as its type. It loads either the effect prefab named by
 * resourcesName or a default effect from Resources, and builds a sprite icon from a texture in
 * Resources.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using UnityEngine;
namespace GameItem
{
    /// <summary>
    /// 刀光数据
    /// </summary>
    [System.Serializable]
    public class KnifeLightData : BasicGameItemsData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GameItem.KnifeLightData"/> class.
        /// </summary>
        public KnifeLightData()
        {
        }

        public override GameItemClassType Type
        {
            get
            {
                return GameItemClassType.KnifeLight;
            }
        }

        public static GameObject LoadDefault()
        {
            string path = "animator/UI/knifeLight/icon/";
            string Name = "Effects_Knife_" + 0;

            return Resources.Load(path + Name) as GameObject;
        }

        /// <summary>
        /// Any item that is not a KnifeLightData, including null, gets the default effect instead
        /// of a pool lookup.
        /// </summary>
        public static GameObject LoadPrefab(BasicGameItemsData basicData)
        {
            KnifeLightData data = basicData as KnifeLightData;
            if (null == data)
            {
                return LoadDefault();
            }
            return MonoSingleton<PoolManager>.instance.LoadEffects<GameObject>(string.Format("Knife/{0}", data.resourcesName));
        }

        public override GameObject LoadPrefab()
        {
            return LoadPrefab(this);
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <returns>The icon.</returns>
        /// <param name="basicData">Data.</param>
        public static Sprite LoadIcon(BasicGameItemsData basicData)
        {

            KnifeLightData data = basicData as KnifeLightData;
            if (data == null)
            {
                return null;
            }
            string path = "animator/UI/knifeLight/icon/" + basicData.resourcesName + "-icon";

            // The direct cast throws if the asset at that path is not a Texture2D; a missing asset
            // gives a null sprite.
            Texture2D btnTexture2D = (Texture2D)Resources.Load(path);
            Sprite btn = null;
            if (null != btnTexture2D)
            {
                // The sprite spans the whole texture, with its pivot at the centre.
                btn = Sprite.Create(btnTexture2D, new Rect(0, 0, btnTexture2D.width, btnTexture2D.height), new Vector2(.5f, .5f));
            }
            return btn;
        }
    }
}
