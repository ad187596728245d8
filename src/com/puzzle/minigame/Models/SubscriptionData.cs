/*
 * Loads the subscription table from a CSV under the streaming assets folder into a list of
 * PurchaseInfo pairs, each linking an E_subscriptionType value to a string key, and answers
 * lookups in both directions. LoadData must finish before the lookups are useful: until its
 * callback has filled the list, GetSubscritionName returns null and GetSubscriptionType returns
 * None.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.tools;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace com.puzzle.minigame.Models
{
    public class PurchaseInfo
    {
        public E_subscriptionType type;
        public string key;
        public PurchaseInfo(E_subscriptionType type, string key)
        {
            this.type = type;
            this.key = key;
        }
    }
    public class SubscriptionData : Model<SubscriptionData>
    {
        private List<PurchaseInfo> m_datas;
        private string TablePath = Application.streamingAssetsPath + "/Subscription/Subsciption.csv";
        public SubscriptionData()
        {

            m_datas = new List<PurchaseInfo>();
        }
        public void LoadData(Action callback = null)
        {
            // Clears earlier rows so a reload does not duplicate entries.
            if (m_datas.Count > 0)
            {
                m_datas.Clear();
            }
            CSVTools.ReadCSVWithPaths(TablePath, TablePath, (List<Dictionary<string, string>> _data) =>
            {
                foreach (var item in _data)
                {
                    // The ID column is parsed with int.Parse and cast to the enum, so a
                    // non-numeric ID throws and a number with no named member still becomes an
                    // enum value.
                    PurchaseInfo _info = new PurchaseInfo((E_subscriptionType)int.Parse(item["ID"]), item["Key"]);
                    m_datas.Add(_info);
                }
                // The callback runs only after every row is added, so callers can rely on the full
                // list from there on.
                if (callback != null)
                {
                    callback();
                }
            });
        }
        public List<PurchaseInfo> GetData()
        {
            // An empty list logs an error, starts a load and returns null, so callers must handle
            // null and ask again after loading.
            if (m_datas.Count > 0)
            {
                return m_datas;
            }
            DebugTools.LogError("Purchese data isn't initialized");
            LoadData(null);
            return null;
        }
        public string GetSubscritionName(E_subscriptionType type)
        {
            string rtr = null;
            if (m_datas.Count > 0)
            {
                // The first match wins if the table repeats a type; the key lookup below likewise
                // takes the first case-sensitive match.
                int idx = m_datas.FindIndex((_d) => { return _d.type == type; });
                if (idx != -1)
                {
                    rtr = m_datas[idx].key;
                }
            }
            return rtr;
        }
        public E_subscriptionType GetSubscriptionType(string key)
        {
            E_subscriptionType rtr = E_subscriptionType.None;
            if (m_datas.Count > 0)
            {
                int idx = m_datas.FindIndex((_d) => { return _d.key == key; });
                if (idx != -1)
                {
                    rtr = m_datas[idx].type;
                }
            }
            return rtr;
        }
    }
}
