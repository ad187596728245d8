/*
 * Saves and restores the user's basic data, with a bundled UserDataJson.json in streaming assets
 * and a saved copy in persistent data. Loaded JSON becomes a MyUserDataBasic that is passed to
 * MyUserData.Init, and saving serializes MyUserData.GetData().
 */
using UnityEngine;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.model;

namespace com.puzzle.minigame.tools
{
    //用于加载用户数据存档
    public class UserDataLoaderByJson : IJsonLoader
    {
        protected override string OriginFilePath
        {
            get { return Application.streamingAssetsPath + ConfigSettings.Configs.userStreamingFoldPath + "/UserDataJson.json"; }
        }

        protected override string LocalFilePath
        {
            get { return Application.persistentDataPath + "/UserDataJson.json"; }
        }

        protected override void OnLoadFail()
        {
            // Unlike the chapter loaders, a failed load calls a separate InitByDefault instead of
            // passing null to Init.
            Model<MyUserData>.Instance.InitByDefault();
        }

        protected override void JsonData2Object(string jsonTxt)
        {
            var userDataTemp = JsonTools.Deserialize<MyUserDataBasic>(jsonTxt);
            Model<MyUserData>.Instance.Init(userDataTemp);
        }

        protected override string Object2JsonData()
        {
            return JsonTools.Serialize(Model<MyUserData>.Instance.GetData());
        }
    }
}
