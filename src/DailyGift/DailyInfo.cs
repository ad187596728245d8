/*
 * Claim record for one daily gift, saved as JSON; GetDayLapse counts the days from the first claim
 * to the last.
 */
namespace DailyGift
{
    public class DailyInfo
    {
        public int GetTotalTimes;
        public int GetTodayTimes;
        public int LastGetTimeStamp;
        public int FirstGetTimeStamp;

        public int GetDayLapse()
        {
            return (int)Utils.DayLapse(FirstGetTimeStamp, LastGetTimeStamp, true);
        }
    }
}
