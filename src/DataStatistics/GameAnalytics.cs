/*
 * Holds game analytics settings as plain data: a key and secret, plus lists of currencies, three
 * custom dimension groups and item types, nested under a statistics event.
 */
using System.Collections.Generic;

namespace DataStatistics
{
    public class GameAnalytics
    {
        public string gameKey;
        public string gameSecret;
        public List<string> currencies;
        public List<string> customDimensions01;
        public List<string> customDimensions02;
        public List<string> customDimensions03;
        public List<string> itemTypes;
    }

    public class StatisticsEvent
    {
        public GameAnalytics gameanalytics;
    }

}
