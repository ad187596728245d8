/*
 * Loads the eventConfig JSON into a StatisticsEvent and stores it in Configs.eventConfig.
 * Object2JsonData returns an empty string, so WriteFile never writes. Empty or unreadable local
 * text leaves Configs.eventConfig as it was.
 */
using UnityEngine;
using DataStatistics;
using com.privacy.sdk;

namespace com.puzzle.minigame.tools
{
    //统计化参数配置文件
    public class StatisticsEventLoaderByJson : IJsonLoader
    {
        protected override string OriginFilePath
        {
            get { return Application.streamingAssetsPath + ConfigSettings.Configs.runtimeConfigPath + "/" + "eventConfig" + ".json"; }
        }

        protected override string LocalFilePath
        {
            get { return Application.persistentDataPath + "/" + "eventConfig" + ".json"; }
        }

        protected override void JsonData2Object(string jsonText)
        {
            Configs.eventConfig = JsonTools.Deserialize<StatisticsEvent>(jsonText);
        }

        protected override string Object2JsonData()
        {
            return string.Empty;
        }
    }
}
