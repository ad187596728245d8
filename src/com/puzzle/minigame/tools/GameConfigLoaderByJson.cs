/*
 * Saves and restores GameSetting as JSON, with a bundled copy in streaming assets and a saved copy
 * in persistent data. Loaded text goes to GameSetting.InitConfig(setting), a failed load calls
 * InitConfig() with no argument, and saving serializes Model<GameSetting>.Instance.
 */
using com.puzzle.minigame.framework.models;
using UnityEngine;

namespace com.puzzle.minigame.tools
{
    //用于加载游戏配置存档
    public class GameConfigLoaderByJson : IJsonLoader
    {
        protected override string OriginFilePath {
            // typeof(GameSetting) concatenates as the type's full name, namespace included, so
            // both file names follow the type's namespace.
            get {  return Application.streamingAssetsPath+"/"+typeof(GameSetting)+".json"; }
        }

        protected override string LocalFilePath {
            get { return  Application.persistentDataPath + "/" + typeof(GameSetting) + ".json"; }
        }

        protected override void OnLoadFail()
        {
            GameSetting.InitConfig();
        }

        protected override void JsonData2Object(string jsonTxt)
        {
            GameSetting.InitConfig(JsonTools.Deserialize<GameSetting>(jsonTxt));
        }

        protected override string Object2JsonData()
        {
            return JsonTools.Serialize(Model<GameSetting>.Instance);
        }
    }
}
