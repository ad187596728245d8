// Stand-in for the Google Play services bindings (Com.Google.Android.Gms) that src names but does not define.
using System;

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public class PendingResult<R>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
    {
        public PlayerStats getPlayerStats()
        {
            return null;
        }

        public Com.Google.Android.Gms.Common.Api.Status getStatus()
        {
            return new Com.Google.Android.Gms.Common.Api.Status();
        }
    }
}
