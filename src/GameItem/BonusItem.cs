/*
 * Holds the data for one bonus entry, such as its type, coin amount, skin id, day, image path,
 * state and remaining time.
 */
using com.puzzle.minigame.Models;
using System;

namespace GameItem
{
    public class BonusItem
    {
        public int ID;
        public BonusType type;
        public int coin;
        public string skinId;
        public int day;
        public string imgPath;
        public string info;
        public BonusState state;
        public TimeSpan remainTime;
    }
}
