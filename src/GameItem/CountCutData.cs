/*
 * Holds two counters, a total and a count, as a model. The default constructor and Reset both set
 * them to zero, and the other constructor sets them directly.
 */
using com.puzzle.minigame.tools;
using UnityEngine;
namespace GameItem
{
    /// <summary>
    /// 复活金币
    /// </summary>
    public class CountCutData : com.puzzle.minigame.framework.models.Model<CountCutData>
    {
        public int m_total;
        public int m_count;

        public CountCutData()
        {
            this.m_count = 0;
            this.m_total = 0;
        }

        public CountCutData(int total, int count)
        {
            this.m_total = total;
            this.m_count = count;
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            this.m_count = 0;
            this.m_total = 0;
        }
    }
}
