/*
 * Saves and restores the ownership states of game items, kept only in persistent data because the
 * origin path is empty. Loaded JSON is deserialized to PlayerGameItemStateDataBase and handed to
 * gameItems.InitByHistory. A missing, empty or unreadable save instead runs gameItems.Init().
 */
using ConfigSettings;
using UnityEngine;

namespace com.puzzle.minigame.tools
{
    //用于加载用户的皮肤皮肤道具的拥有情况记录
    public class PlayerItemDataLoaderByJson : IJsonLoader
    {
        protected override string OriginFilePath
        {
            get { return string.Empty; }
        }

        protected override string LocalFilePath
        {
            get { return Application.persistentDataPath + "/PlayerGameItemData.json"; }
        }

        protected override void OnLoadFail()
        {
            Configs.instance.gameItems.Init();
        }

        protected override void JsonData2Object(string jsonTxt)
        {
            var data = JsonTools.Deserialize<PlayerGameItemStateDataBase>(jsonTxt);
            Configs.instance.gameItems.InitByHistory(data);
        }

        protected override string Object2JsonData()
        {
            return JsonTools.Serialize(Configs.instance.gameItems.GetAllItemBelongState);
        }
    }
}
