/*
 * Keeps one player's sign-in record as day numbers: the day the current unbroken streak began, the
 * last signed day and a running count of signs. Sign turns a timestamp into a day, refuses a
 * second sign on the same day and starts a new streak whenever a day was skipped.
 */
namespace Assets.Script.DailyAttendance
{
    public class DailyAttendanceInfoHistory
    {
        #region Field

        public int StartFromDayStamp;

        public int LastSignDay;

        public int SignTotalDay;
        #endregion

        #region Constructor

        public DailyAttendanceInfoHistory()
        {
            StartFromDayStamp = -1;
            LastSignDay = -1;
            SignTotalDay = 0;
        }

        public DailyAttendanceInfoHistory(int startFromDayStamp, int lastSignDay, int signTotalDay)
        {
            StartFromDayStamp = startFromDayStamp;
            LastSignDay = lastSignDay;
            SignTotalDay = signTotalDay;
        }
        #endregion

        #region Method

        public SignResultInfo Sign(int timeStamp)
        {
            int signDayStamp = Utils.Stamp2Day(timeStamp.ToString());

            if(LastSignDay == signDayStamp)
            {
                return null;
            }

            // A sign counts as continuing only when the last sign was exactly the day before. A
            // fresh record has LastSignDay -1, so its first sign starts a new streak unless that
            // day number is 0.
            bool isContinues = LastSignDay == signDayStamp - 1;
            LastSignDay = signDayStamp;

            if(!isContinues)
            {
                StartFromDayStamp = signDayStamp;
            }

            SignTotalDay++;
            return new SignResultInfo(signDayStamp, GetContinues(), SignTotalDay);
        }

        int GetContinues()
        {
            // Gives the streak length counted from zero. With a streak starting on day 10 and the
            // last sign on day 12, the result is 2; the first day of any streak gives 0.
            return this.LastSignDay - this.StartFromDayStamp;
        }
        #endregion
    }
}
