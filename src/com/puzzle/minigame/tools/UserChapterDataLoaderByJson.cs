/*
 * Persists the user's chapter progress in UserChapterData.json under persistent data, following
 * the same pattern as the challenge loader but with UserChapterData. Loaded JSON goes to
 * MyUserData.UserChapterDataInit, and saving serializes GetUserChapterData.
 */
using ConfigSettings;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.model;
using UnityEngine;

namespace com.puzzle.minigame.tools
{
    //用于加载用户数据存档
    public class UserChapterDataLoaderByJson : IJsonLoader
    {
        protected override string OriginFilePath
        {
            get { return string.Empty; }
        }

        protected override string LocalFilePath
        {
            get { return Application.persistentDataPath + "/UserChapterData.json"; }
        }

        protected override void OnLoadFail()
        {
            // A null argument still reaches UserChapterDataInit, so the initializer runs whether
            // or not a save was read.
            Model<MyUserData>.Instance.UserChapterDataInit(null);
        }

        protected override void JsonData2Object(string jsonText)
        {
            var chapterData = JsonTools.Deserialize<UserChapterData>(jsonText);
            Model<MyUserData>.Instance.UserChapterDataInit(chapterData);
        }

        protected override string Object2JsonData()
        {
            var chapterData = Model<MyUserData>.Instance.GetUserChapterData();
            return JsonTools.Serialize(chapterData);
        }
    }
}
