/*
 * Pairs a sign history with a list of rewards and a rule for picking one of them. SignNow passes
 * the current timestamp to the private Sign, which updates the history. If a sign was recorded,
 * Sign chooses a bonus by sign type: by total sign count for IgnoreMissDay, by streak length for
 * ResetWhileInterrupt, and none for ContinuesDate. Every non-null result carries a Bonus, an empty
 * default one when nothing was picked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.DailyAttendance
{
    public class DailyAttendanceTools
    {
        public readonly SignType TypeSign;
        public readonly DailyAttendanceInfoHistory SignHistory;
        private readonly List<SignBonus> _curSignBonus = new List<SignBonus>();

        public DailyAttendanceTools(SignType signType) : this(new List<SignBonus>(), new DailyAttendanceInfoHistory(), signType)
        {
        }

        public DailyAttendanceTools(List<SignBonus> curSignBonus, SignType signType) : this(curSignBonus, new DailyAttendanceInfoHistory(), signType)
        {
        }

        public DailyAttendanceTools(List<SignBonus> curSignBonus, DailyAttendanceInfoHistory signHistory, SignType signType)
        {
            TypeSign = signType;
            // The caller's list is kept by reference, so later changes to it change which bonus is
            // picked.
            _curSignBonus = curSignBonus;
            // A null history is replaced by a fresh one, so SignHistory is never null.
            if(signHistory != null)
            {
                SignHistory = signHistory;
            }
            else
            {
                SignHistory = new DailyAttendanceInfoHistory();
            }
        }

        /// <summary>
        /// Maps the total sign count to a zero-based index that cycles through bonusCount entries.
        /// With 3 bonuses, totals 1, 2, 3 and 4 give 0, 1, 2 and 0, and a total of 0 gives -1.
        /// </summary>
        public static int TotalDay2BonusIndex(DailyAttendanceInfoHistory history, int bonusCount)
        {
            int totalDay = history.SignTotalDay;
            int bonusIndex = (int)Mathf.Repeat(totalDay, bonusCount);

            if (totalDay != 0 && bonusIndex == 0)
            {
                bonusIndex = bonusCount;
            }

            return bonusIndex - 1;
        }
       

        private SignResultInfo Sign(int timeStamp)
        {

            // A null result means the history already holds a sign for that day; nothing changes
            // and null goes back to the caller.
            SignResultInfo signResult = SignHistory.Sign(timeStamp);
            if(signResult == null)
            {
                return null;
            }
            // Stays -1 for ContinuesDate, which picks no bonus.
            int bonusIndex = -1;
            switch (TypeSign)
            {
                case SignType.ContinuesDate:
                    break;
                case SignType.IgnoreMissDay:
                    bonusIndex = TotalDay2BonusIndex(SignHistory, _curSignBonus.Count);
                    // Keeps an empty list or an index outside the list from being used to read a
                    // bonus.
                    if(bonusIndex >= 0 && bonusIndex < _curSignBonus.Count)
                    {
                        signResult.Bonus = _curSignBonus[bonusIndex];
                    }
                    break;
                case SignType.ResetWhileInterrupt:
                    // The streak length wraps around the list, and the first day of a streak takes
                    // the first bonus. With 4 bonuses, a ContinuesDay of 5 gives index 1.
                    bonusIndex = signResult.ContinuesDay;
                    if(_curSignBonus!=null && _curSignBonus.Count>0)
                    {
                        bonusIndex = (int)Mathf.Repeat(bonusIndex, _curSignBonus.Count);
                        if (bonusIndex < _curSignBonus.Count)
                        {
                            signResult.Bonus = _curSignBonus[bonusIndex];
                        }
                    }
                   
                    break;
            }

            signResult.Bonus = signResult.Bonus ?? new SignBonus();

            // BonusIndex is recorded even when no bonus was taken. With ResetWhileInterrupt and an
            // empty list, it holds the raw streak length.
            signResult.BonusIndex = bonusIndex;
            return signResult;
        }

        public SignResultInfo SignNow()
        {
            return this.Sign(Utils.GetNowTimeStamp());
        }
    }
}
