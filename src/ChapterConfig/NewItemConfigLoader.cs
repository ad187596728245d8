/*
 * Turns a chapter's scene item list into one table row and back. The row is the chapter ID
 * followed by one comma-separated cell per item. Each item cell is a '+'-joined sequence of fixed
 * fields, an optional patrol group and a ';' list of attached item IDs. The word NULL stands for
 * an absent group or an empty list. GenerateItemObj decodes a cell by pointing the base class
 * cursor at that cell's pieces, so LineStrings2Data walks the row by index instead of with Parse.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace ChapterConfig {
    public class NewItemConfigLoader : Loader<GameItemConfig> {
        public override string ReturnPath(bool isChallenge) {
            if (isChallenge) {
                return ConfigSettings.Configs.chapterFoldPath + "C_" + "NewItemConfig.csv";
            } else {
                return ConfigSettings.Configs.chapterFoldPath + "NewItemConfig.csv";
            }
        }
        /// <summary>
        /// Written as the first line and skipped by Load, so it does not describe the columns.
        /// </summary>
        protected override string topicString => "Version v0.2"; 
        /// <summary>
        /// The field order here must match GenerateItemObj exactly, because position alone tells
        /// the fields apart.
        /// </summary>
        string GenerateItemInfo(GameItemConfig.ItemInfoConfig data) {
            StringBuilder sb = new StringBuilder();
            // basic part
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0}+{1}+{2}+{3}+{4}+{5}+{6}+{7}+{8}+{9}+{10}+{11}+{12}",
                data.ItemIdInScene,
                data.ItemName,
                (int)data.Type,
                data.LayerName,
                data.SortInLayer,
                data.PositionX,
                data.PositionY,
                data.AngleZ,
                data.LocalScaleX,
                data.LocalScaleY,
                data.IsAttacker,
                data.PatrolAttackPower,
                data.PatrolAttackAngle
                );
            sb.Append('+');
            // moving
            if (data.PatrolEnable) {
                // An enabled patrol adds five pieces, and a disabled one adds a single NULL piece,
                // so the number of pieces in a cell varies.
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}+{1}+{2}+{3}+{4}",
                    data.PatrolToX,
                    data.PatrolToY,
                    data.PatrolCompleteTime,
                    data.PatrolDelay,
                    data.PatrolLoop
                    );
            } else {
                sb.Append("NULL");
            }
            sb.Append('+');
            //self rotate
            sb.Append(data.SelfRotateSpeed.ToString(CultureInfo.InvariantCulture));
            // fixed position
            sb.Append("+" + data.FixedPosition);
            sb.Append("+");
            // attach items
            StringBuilder tempSb = new StringBuilder();
            // IDs are joined with ';' and the trailing ';' is trimmed, so {4,7} writes "4;7". An
            // empty set becomes NULL, so the piece is never empty.
            foreach (var aItemId in data.AttachItemID) {
                tempSb.AppendFormat("{0};", aItemId);
            }
            string attachItemID = tempSb.ToString().TrimEnd(';');
            if (string.IsNullOrEmpty(attachItemID)) {
                sb.Append("NULL");
            } else {
                sb.Append(attachItemID);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Null items are left out of the row, so they do not come back as null slots.
        /// </summary>
        protected override string Data2StringLine(GameItemConfig data) {
            StringBuilder sb = new StringBuilder();
            sb.Append(data.chapterID + ",");
            for (int i = 0, max = data.ItemsInfo.Count; i < max; i++) {
                if (data.ItemsInfo[i] == null) {
                    continue;
                }
                sb.AppendFormat("{0},", GenerateItemInfo(data.ItemsInfo[i]));
            }
            return sb.ToString().TrimEnd(',');
        }
        private GameItemConfig.ItemInfoConfig GenerateItemObj(string info) {
            if (info == string.Empty) {
                Debug.LogError("[ChapterDataTools GenerateItemObj]尝试翻译空行 " + info);
                return null;
            }
            // Resetting the cursor here overwrites the row-level cursor that Load set up, which is
            // why the caller indexes the row array directly.
            curPtr = 0;
            curInfoPtr = info.Split('+');
            // add basic info
            GameItemConfig.ItemInfoConfig item = new GameItemConfig.ItemInfoConfig();
            Parse(out item.ItemIdInScene);
            Parse(out item.ItemName);
            int temp;
            Parse(out temp);
            item.Type = (GameItemConfig.ItemType)temp;
            Parse(out item.LayerName);
            Parse(out item.SortInLayer);
            Parse(out item.PositionX);
            Parse(out item.PositionY);
            Parse(out item.AngleZ);
            Parse(out item.LocalScaleX);
            Parse(out item.LocalScaleY);
            Parse(out item.IsAttacker);
            Parse(out item.PatrolAttackPower);
            Parse(out item.PatrolAttackAngle);
            // patrol info
            if (curInfoPtr[curPtr] == "NULL") {
                item.PatrolEnable = false;
                curPtr++;
            } else {
                item.PatrolEnable = true;
                Parse(out item.PatrolToX);
                Parse(out item.PatrolToY);
                Parse(out item.PatrolCompleteTime);
                Parse(out item.PatrolDelay);
                Parse(out item.PatrolLoop);
            }
            // self rotate
            Parse(out item.SelfRotateSpeed);
            // fixed position
            Parse(out item.FixedPosition);
            // add child items
            Parse(out item.AttachItemID, x => {
                int childId = 0;
                if (x == "NULL") {
                    return 0;
                }
                if (int.TryParse(x, out childId)) {
                    return childId;
                } else {
                    return 0;
                }
            }, 0);
            return item;
        }
        protected override GameItemConfig LineStrings2Data(string[] streaming) {
            // One slot for each cell after the ID, so a row holding only the ID gives an empty
            // item list.
            GameItemConfig.ItemInfoConfig[] infos = new GameItemConfig.ItemInfoConfig[streaming.Length - 1];
            GameItemConfig thisConfig = new GameItemConfig();
            // int.Parse throws if the ID cell is not an integer.
            thisConfig.chapterID = int.Parse(streaming[0]);
            for (int i = 0, max = streaming.Length - 1; i < max; i++) {
                if (streaming[i+1] == string.Empty) {
                    Debug.LogError("read empty box");
                    continue;
                }
                // Item cell i+1 goes into slot i; an empty item cell leaves that slot null.
                infos[i] = GenerateItemObj(streaming[i+1]);
            }
            thisConfig.ItemsInfo = infos.ToList();
            return thisConfig;
        }
    }
}
