/*
 * Reads the skin-wear table from streaming assets into the public wears list of
 * GameItem.SkinWearInfo. Object2JsonData returns an empty string, so WriteFile writes nothing.
 * There is no OnLoadFail override, so a failed load leaves wears unchanged, which is null if it
 * was never loaded.
 */
using System.Collections.Generic;
using ConfigSettings;
using UnityEngine;
using DataStatistics;

namespace com.puzzle.minigame.tools
{
    /// <summary>
    /// 衣服部位搭配表
    /// </summary>
    public class SkinWearLoader : IJsonLoader
    {
        public List<GameItem.SkinWearInfo> wears;
        protected override string OriginFilePath
        {
            get { return Application.streamingAssetsPath + Configs.userStreamingFoldPath + "/SkinWear.json"; }
        }

        protected override string LocalFilePath
        {
            get { return Application.persistentDataPath + "/SkinWear.json"; }
        }

        protected override void JsonData2Object(string jsonTxt)
        {
            wears = JsonTools.Deserialize<List<GameItem.SkinWearInfo>>(jsonTxt);
        }

        protected override string Object2JsonData()
        {
            return string.Empty;
        }
    }
}
