/*
 * Loads, holds and persists the game's configuration through one Configs component that survives
 * scene loads. InitConfig finds or instantiates that component, registers it as the static
 * instance, replaces the inspector defaults for the ad, shop and game sections with copies saved
 * in PlayerPrefs, fills product prices from the IAP catalog, and only then raises isReady.
 * SaveConfig writes the same three sections back, encrypted, under the keys that InitByLocal
 * reads. Other code reaches the shared settings objects through Configs.instance, so InitConfig
 * must have run before that property is read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.puzzle.minigame.model;
using System.Linq;
using UnityEngine.Purchasing;
using System.Text;


#region 配置类
namespace ConfigSettings
{
    #region 声音 游戏基本配置
    /// <summary>
    /// Serialized as a whole into PlayerPrefs by Configs.SaveConfig and restored by InitByLocal.
    /// FireBaseSync can overwrite most fields from remote config, and its key names do not always
    /// match the field names: for example, subtype sets Subtype and RandomEnd sets
    /// ShowSpecialVictory.
    /// </summary>
    [Serializable]
    public class GameConfig
    {
        [Tooltip("多少关以前显示基本结算界面")]
        public int UseSimpleVictoryAfter;
        [Tooltip("第N关胜利后，弹出本Bundle促销窗口")]
        public List<string> BundlePush;
        [Tooltip("第N关胜利后，弹出本VIP促销窗口")]
        public List<string> VIPPush;
        [Tooltip("第N关胜利后，弹出本Rate促销窗口")]
        public List<string> RatePush;
        [Tooltip("当玩家超过多少秒无操作后跳出提示灯泡")]
        [SerializeField]
        public int AutoHintDelay = 20;
        [Tooltip("提示线在多少关前不显示广告（以1为第一关）")]
        [SerializeField]
        public int FreeHintLevel = 5;
        [Tooltip("每个物体最多能切多少刀")]
        [SerializeField]
        public int SliceLimit = 10;
        [Tooltip("三星奖励多少钱")]
        public int GetCoinWhen3 = 24;
        [Tooltip("多少关开始显示特殊结算页")]
        public int ShowSpecialVictory = 1;
        [Tooltip("交叉推广开关")]
        public bool UseCrossPush = true;
        [Tooltip("第一天登录的用户在多少关弹出签到界面")]
        public int ShowSignFirstDay = -1;
        [Tooltip("试用 帽子 弹出时机")]
        public int HatPush   = 5;
        [Tooltip("试用 角色 弹出时机")]
        public int RolePush  = 10;
        [Tooltip("试用 眼镜 弹出时机")]
        public int GlassesPush = 15;
        [Tooltip("试用 武器 弹出时机")]
        public int WeaponPush = 20;
        [Tooltip("购买使用刀数或者直接提示")]
        public int maxLimitedPopupWindowType = 1;
        [Tooltip("购买成功后每次增加的刀数")]
        public int maxLimitedPopupWindowQty  = 2;
        [Tooltip("每次购买消耗的金币数")]
        public int maxLimitedPopupWindowCoin = 100;
        [Tooltip("每次购买消耗的金币数")]
        public int SpinSwitch                = -1;
        [Tooltip("订阅界面,弹窗样式")]
        public int Subtype                   = 1;
        [Tooltip("订阅界面,界面样式")]
        public int Subpage                   = 1;
        [Tooltip("VIP金币,-1为关闭")]
        public int VIPCoin                   = 12;
        [Tooltip("控制订阅界面的FreeHint字样显示,1为开启,-1关闭")]
        public int VIPFreeHint               = 1;
        [Tooltip("控制订阅界面的FreeHint字样显示,1为开启,-1关闭")]
        public int VIPFreeRole               = 1;
        [Tooltip("控制游戏切出是否显示Vip推荐界面,1为开启,-1为关闭")]
        public int VIPBack                   = 1;
        [Tooltip("每次提示的金币数量")]
        public int HintCoin                  = 100;

        public GameConfig()
        {

        }
        public void Init()
        {

        }
    }
    #endregion 声音 游戏基本配置

    public class Configs : MonoBehaviour
    {
        /// <summary>
        /// Set in InitInstance. OnDestroy clears it only while it still points to the component
        /// being destroyed.
        /// </summary>
        public static Configs instance { get; private set; }
        /// <summary>
        /// The shown class never reassigns this private, non-serialized field, so CreateInstance
        /// follows the SaveOld branch.
        /// </summary>
        private CreateType     createType = CreateType.SaveOld;
        /// <summary>
        /// Raised last in InitConfig. FireBaseSync waits on this flag before it writes remote
        /// values into the settings.
        /// </summary>
        public  bool           isReady;
        public enum  CreateType
        {
            CreateNew ,
            SaveOld   ,
        }

        #region 配置表变量
        [Space(10f)]
        [Header("------------远端配置------------")]
        [Header("广告设置")]
        public AdSetting adSetting;
        [Header("商店设置")]
        public ShopSetting shopSetting;
        [Header("游戏设置")]
        public GameConfig gameSetting;
        [Header("游戏物品数据")]
        public GameItemDataBase gameItems;
        [SerializeField]
        [Header("商品数据")]
        [Tooltip("订阅的商品ID")]
        public ProductInfoSetting[] Products;
        [Header("版本号")]
        [SerializeField]
        [Tooltip("版本号")]
        private string version;
        public VersionType VersionType;
        #endregion

        public static string userStreamingFoldPath = "/userOrigin";
        public static string runtimeConfigPath = "/runtimeConfig" ;

        #region 配置表读取和获取相关
        /// <summary>
        /// Reads Configs.instance, so it is only usable after InitInstance. The enum value
        /// contributes its name, giving a path of the form
        /// &lt;streamingAssets&gt;/levelConfig/&lt;VersionType name&gt;/.
        /// </summary>
        public static string chapterFoldPath
            {get{return Application.streamingAssetsPath + "/levelConfig/" + Configs.instance.VersionType + "/";}}

        //从应用内获取用户可用的商品信息
        public Product GetProduct(ProductType type)
        {
            // Maps a product type to its configured store ID, then asks the Codeless IAP listener
            // for the live Product. If no entry has that type, the method returns null without
            // contacting the store.
            ProductInfoSetting info = GetProductInfo(x=> x.type == type);
            if(info != null)
            {
                return CodelessIAPStoreListener.Instance.GetProduct(info.productID);
            }
            return null;
        }

        public ProductInfoSetting GetProductInfo(Func<ProductInfoSetting,bool> check)
        {
            // FirstOrDefault returns null when no entry satisfies the predicate, and GetProduct
            // relies on that.
            return Products.FirstOrDefault(check);
        }

        public  string CatVersion{get{return version;}set{version = value;}}

        /// <summary>
        /// Decides whether this component may become the instance. A true result lets InitInstance
        /// register it; a false result makes InitInstance destroy it.
        /// </summary>
        private bool CreateInstance()
        {
            switch(createType)
            {
                case CreateType.CreateNew:
                    // Every other Configs object in the scene is destroyed immediately, so this
                    // component becomes the only one. The branch then falls through to return
                    // true.
                    var configs = FindObjectsOfType<Configs>();
                    for(int i=0; i<configs.Length; ++i)
                    {
                        if(configs[i] == this)
                        {
                            continue;
                        }
                        DestroyImmediate(configs[i].gameObject);
                        Debug.Log("[Config] 删除重复的Config组件:" + configs[i].gameObject.name);
                    }
                break;
                case CreateType.SaveOld:
                    // Keeps whichever Configs registered first and refuses any later one.
                    if(instance != null )
                    {
                        return false;
                    }
                return true;
            }
            return true;
        }

        public static void InitConfig()
        {
            // Prefers a Configs already in the scene. If there is none, it instantiates the first
            // prefab found under Resources/prefabs/config; if that folder is empty, nothing is
            // initialised and isReady stays false.
            Configs config = FindObjectOfType<Configs>();
            if(null == config)
            {
                GameObject[] objs = Resources.LoadAll<GameObject>("prefabs/config");
                if(objs.Length > 0)
                {
                    GameObject configRoot = Instantiate<GameObject>(objs[0]);
                    config = configRoot.GetComponent<Configs>();
                }
            }
            if(null != config)
            {
                // The order matters. The instance is set first, then the saved PlayerPrefs
                // sections replace the inspector values, then prices are filled, and isReady is
                // raised only after all of that, so anything waiting on it sees complete settings.
                config.InitInstance();
                config.InitByLocal();
                config.InitProduct();
                config.isReady = true;
            }
        }

        /// <summary>
        /// Each section is serialized to JSON and passed through Encryption before storing. The
        /// keys Config_AD, Config_SHOP and Config_GAME must stay in step with InitByLocal.
        /// </summary>
        public void SaveConfig()
        {
            Encryption ec = new Encryption();
            string adSetStr       = JsonTools.Serialize(adSetting);
            string shopSetStr     = JsonTools.Serialize(shopSetting);
            string gameSetStr     = JsonTools.Serialize(gameSetting);
                adSetStr          = ec.OnBtnEncryption(adSetStr);
                shopSetStr        = ec.OnBtnEncryption(shopSetStr);
                gameSetStr        = ec.OnBtnEncryption(gameSetStr);
            PlayerPrefs.SetString("Config_AD" ,adSetStr);
            PlayerPrefs.SetString("Config_SHOP" ,shopSetStr);
            PlayerPrefs.SetString("Config_GAME" ,gameSetStr);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reverses SaveConfig: it reads the three keys, runs them through Decrypt, then
        /// deserializes them.
        /// </summary>
        private void InitByLocal()
        {

            Decrypt ec     = new Decrypt();
            string adSetStr = PlayerPrefs.GetString("Config_AD");
            string shopSet  = PlayerPrefs.GetString("Config_SHOP");
            string gameSet = PlayerPrefs.GetString("Config_GAME");
                adSetStr     = ec.OnBtnDecrypt(adSetStr);
                shopSet      = ec.OnBtnDecrypt(shopSet);
                gameSet     = ec.OnBtnDecrypt(gameSet);
            var ad      =     JsonTools.Deserialize<AdSetting>(adSetStr);
            var shop    =     JsonTools.Deserialize<ShopSetting>(shopSet);
            var game    =     JsonTools.Deserialize<GameConfig>(gameSet);
            // A section is replaced only when deserialization returns an object. A null result
            // keeps the existing inspector value for that section.
            if(ad != null)
            {
                adSetting = ad;
            }
            if(shop != null)
            {
                shopSetting = shop;
            }
            if(game != null)
            {
                gameSetting = game;
            }
        }

        /// <summary>
        /// Copies a price string from the default IAP catalog into every ProductInfoSetting whose
        /// productID matches a catalog item. It stops early when the catalog or its product list is
        /// null.
        /// </summary>
        private void InitProduct()
        {

            var codeless =  ProductCatalog.LoadDefaultCatalog();
            if(codeless == null )
            {    return;                    }
            if(codeless.allProducts == null)
            {    return;                    }
            foreach(var item in codeless.allProducts)
            {
                // TrimStart treats the characters as a set, so any leading run of u, s or $ is
                // removed; for example, us$4.99 becomes 4.99.
                var cost      = item.pricingTemplateID.TrimStart("us$".ToArray());
                // Several settings entries may share one catalog ID, and all of them get the cost.
                // Entries with no catalog match keep their previous Cost.
                var  set      = Products.Where(x=>x.productID == item.id );
                foreach(var i in set)
                {
                    i.Cost = cost;
                }
            }
        }
        #endregion 配置

        /// <summary>
        /// When accepted, the component is kept across scene loads and becomes the instance, and
        /// each settings section's Init is called.
        /// </summary>
        private  void InitInstance()
        {
            if(CreateInstance())
            {
                DontDestroyOnLoad(this.gameObject);
                instance = this;
                shopSetting.Init();
                adSetting.Init();
                gameSetting.Init();
            }
            else
            {
                // A rejected component destroys its own GameObject, unless that object also hosts
                // the registered instance.
                if(gameObject != instance.gameObject)
                {
                    DestroyImmediate(this.gameObject);
                }
            }
        }
        private  void  OnDestroy()
        {
            // Clears the static reference only for the registered instance, so destroying a
            // rejected duplicate does not null out the live one.
            if(instance == this)
            {
                instance = null;
            }
        }
    }
}
#endregion 配置类
