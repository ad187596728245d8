/*
 * Keeps a claim record for each PlayerPrefs key. TryGet reports whether no claim is stored for
 * today. UpdateHistory loads or creates the record, updates its counters and writes it back with
 * Save.
 */
using UnityEngine;

namespace DailyGift
{
    public class DailyTools
    {
        public static bool TryGet(string key)
        {
            string historyStr = PlayerPrefs.GetString(key);

            // A key that was never written gives an empty string, so a gift never claimed is
            // available.
            if (historyStr != string.Empty)
            {
                DailyInfo history = JsonTools.Deserialize<DailyInfo>(historyStr);
                int lastGetDay = Utils.Stamp2Day(history.LastGetTimeStamp);
                int today = Utils.Stamp2Day(Utils.GetNowTimeStamp());

                if (lastGetDay == today)
                {
                    return false;
                }
            }

            return true;
        }

        public static DailyInfo UpdateHistory(string key)
        {
            string historyStr = PlayerPrefs.GetString(key);

            DailyInfo history = new DailyInfo();

            if (historyStr != string.Empty)
            {
                history = JsonTools.Deserialize<DailyInfo>(historyStr);
            }
            // The first stamp is set on the first claim, or when the stored one is zero.
            if (history.GetTotalTimes == 0 || history.FirstGetTimeStamp == 0)
            {
                history.FirstGetTimeStamp = Utils.GetNowTimeStamp();
            }
            history.GetTotalTimes++;

            // TryGet reads the stored record before this claim is saved. GetTodayTimes is
            // therefore 0 on the first claim of a day and rises with later ones: three claims on
            // one day give 0, 1 and 2.
            if (TryGet(key))
            {
                history.GetTodayTimes = 0;
            }
            else
            {
                history.GetTodayTimes++;
            }
           
            history.LastGetTimeStamp = Utils.GetNowTimeStamp();
            PlayerPrefs.SetString(key, JsonTools.Serialize(history));
            PlayerPrefs.Save();

            return history;
        }
    }
}
