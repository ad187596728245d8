/*
 * Converts a chapter's basic settings to and from one comma-separated row of the basic chapter
 * table, for both the normal table and the challenge table, whose file name has a C_ prefix.
 * Data2StringLine and LineStrings2Data must list the fields in the same order, because reading
 * walks the row with the base class cursor, one cell per Parse call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace ChapterConfig {
    public class BasicConfigLoader : Loader<BasicConfig> {
        public override string ReturnPath(bool isChallenge) {
            if (isChallenge) {
                return ConfigSettings.Configs.chapterFoldPath + "C_" + "BasicChapterConfig.csv";
            } else {
                return ConfigSettings.Configs.chapterFoldPath + "BasicChapterConfig.csv";
            }
        }
        protected override string topicString => "ChapterID,PageID,ChallengeType,ChapterMode,PlayerLimits,PlayerLimitParameters,ScreenHeightSclae,ScreenWidthSclae,HasBoundary"; 
        /// <summary>
        /// Writes thirteen cells: the ID, three enum values as integers, the two ';' lists, the two
        /// scales, then five flags and values. Reading uses only cell position, never the header
        /// names.
        /// </summary>
        protected override string Data2StringLine(BasicConfig data) {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0},", data.chapterID);
            sb.AppendFormat("{0},{1},{2},", (int)data.challengeType, (int)data.targetType, (int)data.chapterMode);
            // Each entry gets a trailing ';', so limits {1,3} become "1;3;". The reader skips the
            // empty piece left after the last ';'.
            for (int i = 0, max = data.playerLimit.Length; i < max; i++) {
                sb.AppendFormat("{0};", (int)data.playerLimit[i]);
            }
            sb.Append(',');
            for (int i = 0, max = data.playerLimitParameter.Length; i < max; i++) {
                sb.AppendFormat("{0};", data.playerLimitParameter[i]);
            }
            sb.Append(',');
            // Invariant culture keeps '.' as the decimal mark. Otherwise a comma-decimal locale
            // would add extra commas and shift every later cell.
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0},{1},", data.screenHeightScale, data.screenWidthScale);
            // A bool appends as True or False, which bool.TryParse in the base class reads back.
            sb.Append(data.hasBoundary);
            sb.Append(',');
            sb.Append(data.hasEntering);
            sb.Append(',');
            sb.Append(data.lineLimit.ToString(CultureInfo.InvariantCulture));
            sb.Append(',');
            sb.Append(data.freezeStart);
            sb.Append(',');
            sb.Append(data.IsAutoHint);
            return sb.ToString();
        }
        protected override BasicConfig LineStrings2Data(string[] streaming) {
            BasicConfig basic = new BasicConfig();
            // Each Parse overload moves the cursor only when the cell converts. A bad cell leaves
            // the value at its default, and the next Parse reads that same cell again.
            Parse(out basic.chapterID);
            int temp;
            Parse(out temp);
            basic.challengeType = (ChallengeType)temp;
            Parse(out temp);
            basic.targetType = (ChapterTargetType)temp;

            Parse(out temp);
            basic.chapterMode = (ChapterMode)temp;

            List<PlayerLimit> limit = new List<PlayerLimit>();
            // These two list cells are read straight from the row rather than through Parse, so
            // curPtr is advanced here by hand. int.Parse throws on any non-empty piece that is not
            // an integer.
            foreach (var item in streaming[curPtr++].Split(';')) {
                if(item == string.Empty) {
                    continue;
                }
                limit.Add((PlayerLimit)int.Parse(item));
            }
            basic.playerLimit = limit.ToArray();

            List<int> limitpara = new List<int>();
            foreach (var item in streaming[curPtr++].Split(';')) {
                if(item == string.Empty) {
                    continue;
                }
                limitpara.Add(int.Parse(item));
            }
            basic.playerLimitParameter = limitpara.ToArray();

            Parse(out basic.screenHeightScale);
            Parse(out basic.screenWidthScale);
            Parse(out basic.hasBoundary);
            Parse(out basic.hasEntering);
            Parse(out basic.lineLimit);
            Parse(out basic.freezeStart);
            Parse(out basic.IsAutoHint);
            return basic;
        }
    }
}
