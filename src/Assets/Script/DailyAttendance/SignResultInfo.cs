/*
 * The outcome of one recorded sign: day number, streak length and total count from the history,
 * plus the Bonus and BonusIndex that DailyAttendanceTools fills in afterwards.
 */
namespace Assets.Script.DailyAttendance
{
    public class SignResultInfo
    {
        public int SignDay;
        public int ContinuesDay;
        public SignBonus Bonus;
        public int SignTotalDay;
        public int BonusIndex;
        public SignResultInfo(int signDay, int continuesDay, int signTotalDay)
        {
            SignDay = signDay;
            ContinuesDay = continuesDay;
            SignTotalDay = signTotalDay;
        }
    }
}
