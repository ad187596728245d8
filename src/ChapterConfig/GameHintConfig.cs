using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChapterConfig
{
    /// <summary>
    /// One row of GameHintConfig.csv: the hint lines of a level, in the order they are shown.
    /// </summary>
    public class GameHintConfig : IConfig
    {
        /// <summary>
        /// One hint line: when it is shown (seconds from the level start) and its points.
        /// </summary>
        [Serializable]
        public class line
        {
            public float timeLine;
            public Vector2[] points = new Vector2[0];
        }

        public List<line> lines = new List<line>();
    }
}
