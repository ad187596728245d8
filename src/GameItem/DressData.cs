/*
 * Loads dress item rows from a CSV table and caches them as DressItem objects. GetData hands back
 * the cached list when it has entries; otherwise LoadData passes both the save path and the
 * streaming-assets path to CSVTools, OnGetCSVData rebuilds m_items from the returned rows, and
 * only then is the caller's callback invoked. Callers should read the list inside the callback,
 * not straight after GetData returns.
 */
using System.Collections.Generic;
using GameItem;
using com.puzzle.minigame.framework.models;
using System;
using com.puzzle.minigame.tools;
using UnityEngine;

namespace GameItem {
    public class DressItem {
        public int id;
        //外部显示名字
        public string path;
        //饰品类型;
        public E_dressType type;
        public int unlockLevel;
        //拥有者
        public ItemJurisdictionBelone itemJurisdiction;
    }

    public class DressData : Model<DressData> {
        public string SavePath = Application.persistentDataPath + "/WearItem.csv";
        public string m_dataPath = Application.streamingAssetsPath + "/Items/WearItem.csv";

        public List<DressItem> m_items;

        public DressData() {
            m_items = new List<DressItem>();
        }

        //加载表格数据；
        private void LoadData(Action<List<DressItem>> callback = null) {
            CSVTools.ReadCSVWithPaths(SavePath, m_dataPath, _data => {
                OnGetCSVData(_data);
                if (callback != null) callback(m_items);
            });
        }

        void OnGetCSVData(List<Dictionary<string, string>> dressDatas) {
            m_items.Clear();
            foreach (var dressData in dressDatas) {
                DressItem data = new DressItem();
                data.id = int.Parse(dressData["id"]);
                data.type = (E_dressType)int.Parse(dressData["type"]);
                data.path = dressData["name"];
                data.itemJurisdiction = (ItemJurisdictionBelone)int.Parse(dressData["Jurisdiction"]);
                // An empty UnlockLV cell leaves unlockLevel at its default 0, while the other
                // columns are parsed without checks, so a missing key or a non-numeric cell
                // throws.
                if (dressData["UnlockLV"] != string.Empty) {
                    data.unlockLevel = int.Parse(dressData["UnlockLV"]);
                }
                m_items.Add(data);
            }

        }
        public void GetData(Action<List<DressItem>> callback) {
            // Only an empty cache triggers a load, so a table with zero rows is read again on
            // every call.
            if (m_items.Count > 0) {
                callback(m_items);
            } else {
                LoadData(callback);
            }
        }
    }
}
