/*
 * A reward for one sign-in: a coin amount and an item id, both zero by default, with the item
 * count fixed at one.
 */
namespace Assets.Script.DailyAttendance
{
    public class SignBonus
    {
        #region Field

        public int CoinNumber;
        public int ItemId;

        public readonly int itemNumber = 1;
        #endregion

        #region Constructor

        public SignBonus()
        {
            CoinNumber = 0;
            ItemId = 0;
        }

        public SignBonus(int coinNumber, int itemId)
        {
            CoinNumber = coinNumber;
            ItemId = itemId;
        }
        #endregion
    }
}
