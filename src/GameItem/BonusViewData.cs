using System.Collections.Generic;
using System;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.tools;
using UnityEngine;
namespace GameItem
{
    /// <summary>
    /// Bonus view data.
    /// </summary>
    public class BonusViewData : Model<BonusViewData>
    {
        /// <summary>
        /// The m items.
        /// </summary>
        public List<BonusItem> m_items;

        /// <summary>
        /// The m current day.
        /// </summary>
        public int m_currentDay;

        /// <summary>
        /// The SAV e_ PATH.
        /// </summary>
        public string SAVE_PATH = Application.persistentDataPath + "/LoginBonus.csv";

        /// <summary>
        /// The m data path.
        /// </summary>
        public string m_dataPath = Application.streamingAssetsPath + "/LoginBonusConfig/LoginBonus.csv";

        /// <summary>
        /// Initializes a new instance of the <see cref="GameItem.BonusViewData"/> class.
        /// </summary>
        public BonusViewData()
        {
            this.m_items = new List<BonusItem>();
            this.m_currentDay = 1;
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void LoadData(Action callback = null)
        {
            // Clearing first keeps a reload from adding the file's rows after the ones already
            // held.
            if (this.m_items.Count > 0)
            {
                this.m_items.Clear();
            }
            // Rows are read from the saved file path and the shipped config path. They arrive
            // through the callback, so m_items is filled only once the callback runs.
            CSVTools.ReadCSVWithPaths(this.SAVE_PATH, this.m_dataPath, (datas) =>
            {
                ReadData(datas);

                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Reads the data.
        /// </summary>
        /// <param name="_bonusDatas">Bonus datas.</param>
        public void ReadData(List<Dictionary<string, string>> _bonusDatas)
        {
            foreach (var data in _bonusDatas)
            {
                BonusItem item = new BonusItem();
                // int.Parse throws on a missing or non-numeric ID, type, day or state. A missing
                // column throws KeyNotFoundException. Only coin uses TryParse, so a bad coin value
                // becomes 0.
                item.ID = int.Parse(data["ID"]);
                item.type = (BonusType)int.Parse(data["type"]);
                int.TryParse(data["coin"], out item.coin);
                item.skinId = (data["skinId"]);
                item.day = int.Parse(data["day"]);
                item.info = data["info"];
                // SaveData writes state as its integer, so this parse reads the saved value back.
                item.state = (BonusState)int.Parse(data["state"]);
                this.m_items.Add(item);
            }
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void GetData(Action<List<BonusItem>> callback)
        {
            // A non-empty list counts as loaded. If the file has no rows, every call reloads it.
            if (this.m_items.Count > 0)
            {
                callback(this.m_items);
            }
            else
            {
                LoadData(() =>
                {
                    callback(this.m_items);
                });
            }
        }

        /// <summary>
        /// Gets the data by identifier.
        /// </summary>
        /// <returns>The data by identifier.</returns>
        /// <param name="id">Identifier.</param>
        public BonusItem GetDataById(int id)
        {
            return m_items.Find((BonusItem data) => { return data.ID == id; });
        }

        /// <summary>
        /// Gets the next item by identifier.
        /// </summary>
        /// <returns>The next item by identifier.</returns>
        /// <param name="id">Identifier.</param>
        public BonusItem GetNextItemById(int id)
        {
            // An unknown id gives index -1, so nextNid is 0 and the first item is returned.
            int index = this.m_items.FindIndex((BonusItem data) => { return data.ID == id; });

            int nextNid = index + 1;
            BonusItem theData = null;

            // For the last item nextNid equals Count, so the result is null.
            if (this.m_items.Count > nextNid)
            {
                theData = this.m_items[nextNid];
            }

            return theData;
        }

        /// <summary>
        /// Ons the get bonus.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void OnGetBonus(int id)
        {
            // Expects id to be present. Index -1 from an unknown id makes the indexer throw.
            int index = this.m_items.FindIndex((BonusItem data) => { return data.ID == id; });
            // This changes memory only. The file is updated when SaveData runs.
            m_items[index].state = BonusState.Awarded;
        }

        /// <summary>
        /// Saves the data.
        /// </summary>
        public void SaveData()
        {
            List<Dictionary<string, string>> DictList = new List<Dictionary<string, string>>();

            for (int i = 0; i < this.m_items.Count; i++)
            {
                Dictionary<string, string> itemDictionary = new Dictionary<string, string>();
                itemDictionary.Add("ID", this.m_items[i].ID.ToString());
                // Format "d" writes the enum as its number, which ReadData's int.Parse needs.
                itemDictionary.Add("type", this.m_items[i].type.ToString("d"));
                itemDictionary.Add("coin", this.m_items[i].coin.ToString());
                itemDictionary.Add("skinId", this.m_items[i].skinId);
                itemDictionary.Add("day", this.m_items[i].day.ToString());
                itemDictionary.Add("info", this.m_items[i].info);
                itemDictionary.Add("state", this.m_items[i].state.ToString("d"));
                DictList.Add(itemDictionary);
            }
            // Writes only to the persistent path. The streaming config is never changed.
            CSVTools.SaveCSV(this.SAVE_PATH, DictList);
        }

        /// <summary>
        /// Changes the state.
        /// </summary>
        /// <param name="day">Day.</param>
        /// <param name="state">State.</param>
        public void ChangeState(int day, int state)
        {
            // Matches the first item with this day. The day must exist, or the index -1 throws.
            int index = this.m_items.FindIndex((BonusItem data) => { return data.day == day; });
            m_items[index].state = (BonusState)state;
        }
    }
}
