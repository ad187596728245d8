/*
 * Turns a chapter's hint lines into one table row and back. A row is the chapter ID followed by
 * one comma-separated cell per line. Inside a cell, '+' separates an optional time value and then
 * x,y pairs. The reader tells the two layouts apart by the parity of the '+' piece count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace ChapterConfig {
    public class GameHintLoader : Loader<GameHintConfig> {
        public override string ReturnPath(bool isChallenge) {
            if (isChallenge) {
                return ConfigSettings.Configs.chapterFoldPath + "C_GameHintConfig.csv";
            } else {
                return ConfigSettings.Configs.chapterFoldPath + "GameHintConfig.csv";
            }
        }
        protected override string topicString => "ID,Points_X_Y";
        /// <summary>
        /// Example: ID 5 with line one (time 1.5, points (0,0) and (1,1)) and line two (time 2,
        /// point (3,4)) gives "5+1.5+0+0+1+1,+2+3+4". The first line shares its cell with the ID,
        /// and each later line starts with '+'.
        /// </summary>
        protected override string Data2StringLine(GameHintConfig data) {
            StringBuilder sb = new StringBuilder();
            sb.Append(data.chapterID);
            for (int i = 0, max = data.lines.Count; i < max; i++) {
                sb.AppendFormat(CultureInfo.InvariantCulture, "+{0}", data.lines[i].timeLine);
                for (int j = 0, jMax = data.lines[i].points.Length; j < jMax; j++) {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "+{0}+{1}", data.lines[i].points[j].x, data.lines[i].points[j].y);
                }
                sb.Append(',');
            }
            return sb.ToString().TrimEnd(',');
        }
        protected override GameHintConfig LineStrings2Data(string[] streaming) {
            GameHintConfig hint = new GameHintConfig();
            // The first cell holds the ID, an optional time, then pairs. An even piece count, like
            // the six pieces of the example, means a time is present; an odd count means only
            // pairs follow the ID.
            string[] getPTFirstLine = streaming[0].Split('+');

            hint.chapterID = int.Parse(getPTFirstLine[0]);

            // An empty line list is written as the bare ID, which reads back as one line with no
            // points.
            hint.lines = new List<GameHintConfig.line>();
            List<Vector2> ptTemp = new List<Vector2>();
            GameHintConfig.line lineTemp = new GameHintConfig.line();

            int indexCursor = 2;
            int cMax = 0;

            if ((getPTFirstLine.Length % 2) == 1) {
                Debug.LogError("读取到 错误的/旧版的 线条数据信息，已经自动处理");
                indexCursor = 1;
            } else {
                lineTemp.timeLine = float.Parse(getPTFirstLine[1], CultureInfo.InvariantCulture);
            }

            cMax = getPTFirstLine.Length;

            for (; indexCursor < cMax; indexCursor += 2) {
                // The parity choice always leaves an even number of pieces after the cursor, so
                // each x has its y.
                ptTemp.Add(new Vector2(float.Parse(getPTFirstLine[indexCursor], CultureInfo.InvariantCulture), float.Parse(getPTFirstLine[indexCursor + 1], CultureInfo.InvariantCulture)));
            }
            lineTemp.points = ptTemp.ToArray();
            hint.lines.Add(lineTemp);

            // Later cells have their leading '+' stripped, so here the rule flips: an odd count
            // means time plus pairs, and an even count means pairs only.
            indexCursor = 1;
            cMax = streaming.Length;

            for (; indexCursor < cMax; indexCursor++) {
                ptTemp = new List<Vector2>();
                lineTemp = new GameHintConfig.line();
                string[] getPTLine = streaming[indexCursor].TrimStart('+').Split('+');
                int subIndexCursor = 1;

                if ((getPTLine.Length % 2) == 0) {
                    Debug.LogError("读取到 错误的/旧版的 线条数据信息，已经自动处理");
                    subIndexCursor = 0;
                } else {
                    lineTemp.timeLine = float.Parse(getPTLine[0], CultureInfo.InvariantCulture);
                }

                for (int subCMax = getPTLine.Length; subIndexCursor < subCMax; subIndexCursor += 2) {
                    ptTemp.Add(new Vector2(float.Parse(getPTLine[subIndexCursor], CultureInfo.InvariantCulture), float.Parse(getPTLine[subIndexCursor + 1], CultureInfo.InvariantCulture)));
                }
                lineTemp.points = ptTemp.ToArray();
                hint.lines.Add(lineTemp);
            }
            return hint;
        }
    }
}
