// Stand-in for the maker's SDK settings holder (com.privacy.sdk.Configs): the loaded ad and event configs.
using System;

namespace com.privacy.sdk
{
    public static class Configs
    {
        public static AdConfig adConfig;
        public static DataStatistics.StatisticsEvent eventConfig;
    }
}
