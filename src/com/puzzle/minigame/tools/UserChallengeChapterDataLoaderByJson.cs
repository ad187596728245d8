/*
 * Persists the user's challenge chapter progress in UserChallengeChapterData.json under persistent
 * data, with no bundled origin copy. Loading deserializes a UserChallengeChapterData and passes it
 * to MyUserData.UserChallengeDataInit, and saving serializes what GetUserChallengeChapterData
 * returns.
 */
using ConfigSettings;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.model;
using UnityEngine;

namespace com.puzzle.minigame.tools
{
    //用于加载用户数据存档
    public class UserChallengeChapterDataLoaderByJson : IJsonLoader
    {
        protected override string OriginFilePath
        {
            get { return string.Empty; }
        }

        protected override string LocalFilePath
        {
            get { return Application.persistentDataPath + "/UserChallengeChapterData.json"; }
        }

        protected override void OnLoadFail()
        {
            // A failed load passes null to the same initializer that the success path uses, so
            // MyUserData handles the case where no save exists.
            Model<MyUserData>.Instance.UserChallengeDataInit(null);
        }

        protected override void JsonData2Object(string jsonText)
        {
            var chapterData = JsonTools.Deserialize<UserChallengeChapterData>(jsonText);
            Model<MyUserData>.Instance.UserChallengeDataInit(chapterData);
        }

        protected override string Object2JsonData()
        {
            var chapterData = Model<MyUserData>.Instance.GetUserChallengeChapterData();
            return JsonTools.Serialize(chapterData);
        }
    }
}
