/*
 * Enum of three daily attendance options, valued 0, 1 and 2 in declared order.
 */
namespace Assets.Script.DailyAttendance
{
    public enum SignType
    {
        ContinuesDate,
        IgnoreMissDay,
        ResetWhileInterrupt
    }
}
