/*
 * Loads the ads-privacy JSON, either from streaming assets under the runtime config path or from
 * persistent data, into an AdConfig. Object2JsonData returns an empty string, so WriteFile never
 * writes this file.
 */
using UnityEngine;
using DataStatistics;
using com.privacy.sdk;

namespace com.puzzle.minigame.tools
{
    //广告参数配置文件
    public class AdConfigLoaderByJson : IJsonLoader
    {
        public static AdConfig adConfig;
        protected override string OriginFilePath
        {
            get { return Application.streamingAssetsPath + ConfigSettings.Configs.runtimeConfigPath + "/" + "ads-privacy" + ".json"; }
        }

        protected override string LocalFilePath
        {
            get { return Application.persistentDataPath + "/" + "ads-privacy" + ".json"; }
        }

        protected override void JsonData2Object(string jsonText)
        {
            adConfig = JsonTools.Deserialize<AdConfig>(jsonText);
            // The static field and Configs.adConfig end up referring to the same deserialized
            // object.
            Configs.adConfig = adConfig;
        }

        protected override string Object2JsonData()
        {
            return string.Empty;
        }
    }
}
