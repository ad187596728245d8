/*
 * Keeps the per-level comic entries. LoadData reads rows through CSVTools from the persistent and
 * streaming-assets CSV paths into comicList. GetData and GetLevelData pass the list or one entry
 * to a callback, loading first when the list is empty. ChangeState updates the shown flag in
 * memory only, and SaveData writes every row back to the persistent path.
 */
using System.Collections.Generic;
using System;
using com.puzzle.minigame.tools;
using UnityEngine;

namespace com.puzzle.minigame.Models
{
    public class ComicData
    {
        public int level;
        public E_comicType type;
        public bool isShowed;
    }

    /// <summary>
    /// 分镜数据处理对象
    /// </summary>
    public class ComicChapterData : framework.models.Model<ComicChapterData>
    {
        /// <summary>
        /// 分镜列表
        /// </summary>
        public List<ComicData> comicList;

        public string STREAMING_PATH = Application.streamingAssetsPath + "/EnteringAnimationConfig/EnterAnimation.csv";

        /// <summary>
        /// Passed first to ReadCSVWithPaths, and the only path SaveData writes to.
        /// </summary>
        public string PERSISTENT_PATH = Application.persistentDataPath + "/EnterAnimation.csv";

        public ComicChapterData()
        {
            this.comicList = new List<ComicData>();
        }

        public void LoadData(Action callback = null)
        {
            if (this.comicList.Count > 0)
            {
                this.comicList.Clear();
            }

            CSVTools.ReadCSVWithPaths(this.PERSISTENT_PATH, this.STREAMING_PATH, (datas) =>
            {
                ReadData(datas);

                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="_datas"></param>
        public void ReadData(List<Dictionary<string, string>> _datas)
        {
            foreach (var _data in _datas)
            {
                ComicData _comic = new ComicData();
                // Level and Type must be present and numeric or int.Parse throws. Type is read as
                // the enum's number, which matches the "d" format SaveData writes.
                _comic.level = int.Parse(_data["Level"]);
                _comic.type = (E_comicType)int.Parse(_data["Type"]);
                // Rows without an isShowed column read as not shown. bool.Parse accepts the
                // True/False text that SaveData writes.
                if (_data.ContainsKey("isShowed"))
                {
                    _comic.isShowed = bool.Parse(_data["isShowed"]);
                }
                else
                {
                    _comic.isShowed = false;
                }
                this.comicList.Add(_comic);
            }
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="callback"></param>
        public void GetData(Action<List<ComicData>> callback)
        {
            // An empty list triggers a load, so a CSV with no rows is read again on every call.
            if (this.comicList.Count > 0)
            {
                callback(this.comicList);
            }
            else
            {
                LoadData(() =>
                {
                    callback(this.comicList);
                });
            }
        }

        /// <summary>
        /// 改变状态
        /// </summary>
        /// <param name="level"></param>
        /// <param name="isSet"></param>
        public void ChangeState(int level, bool isSet)
        {
            int index =
                    this.comicList.FindIndex((_d) =>
                    {
                        return _d.level == level;
                    });
            // Only the first entry with that level changes; an unknown level is ignored.
            if (index != -1)
            {
                this.comicList[index].isShowed = isSet;
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        public void SaveData()
        {
            List<Dictionary<string, string>> DictList = new List<Dictionary<string, string>>();

            for (int i = 0; i < this.comicList.Count; i++)
            {
                Dictionary<string, string> itemDictionary = new Dictionary<string, string>();
                itemDictionary.Add("Level", this.comicList[i].level.ToString());
                itemDictionary.Add("Type", this.comicList[i].type.ToString("d"));
                itemDictionary.Add("isShowed", this.comicList[i].isShowed.ToString());
                DictList.Add(itemDictionary);
            }
            CSVTools.SaveCSV(this.PERSISTENT_PATH, DictList);
        }

        /// <summary>
        /// 获取对应分镜数据
        /// </summary>
        /// <param name="level"></param>
        /// <param name="callback"></param>
        public void GetLevelData(int level, Action<ComicData> callback)
        {
            this.GetData((List<ComicData> data) =>
            {
                ComicData comicData = null;
                int index = data.FindIndex((_d) =>
                {
                    return _d.level == level;
                });
                // The index found in data is used on comicList, which is the same list GetData
                // passes in. A missing level gives the callback null.
                if (index != -1)
                {
                    comicData = this.comicList[index];
                }
                callback(comicData);
            });
        }
    }
}
