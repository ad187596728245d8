/*
 * Generic base for the chapter tables: reads a line-based, comma-separated text file into a list
 * of records and writes the list back under a header line. Subclasses supply the path, the header
 * and the conversion of one row each way. The base keeps a cell array and a cursor, and the
 * protected Parse helpers read from these in order, so each LineStrings2Data call consumes its row
 * left to right. Load must run before either Save, because it creates the record list and sets
 * isChallenge, which picks the file Save writes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace ChapterConfig
{
    public abstract class Loader<T> where T : IConfig
    {
        /// <summary>
        /// Converts one piece of a cell to a value for the list overload of Parse.
        /// </summary>
        public delegate TC MyAction<out TC>(string obj);


        /// <summary>
        /// Set by Load. getFullPath reads it, so saves go to whichever table was loaded last.
        /// </summary>
        public bool isChallenge = false;

        /// <summary>
        /// Replaces the whole list with the given records sorted by chapter ID, then rewrites the
        /// file. Only Android and WebGL pass the platform check; other platforms just log.
        /// </summary>
        public virtual void Save(List<T> dataToSave)
        {
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.WebGLPlayer)
            {
                myData = dataToSave.ToArray().OrderBy(x => x.chapterID).ToList();
                StringBuilder sb = new StringBuilder();
                for (int i = 0, max = myData.Count; i < max; i++)
                {
                    if (myData[i] == null)
                    {
                        continue;
                    }
                    string line = Data2StringLine(myData[i]);
                    line.TrimEnd(',');
                    sb.AppendFormat("{0}\r\n", line);
                }
                // Trim drops the last CRLF, so the file ends with the final row and no newline.
                string streaming = topicString + "\r\n" + sb.ToString().Trim();
                streaming.TrimEnd("\r\n".ToCharArray());
                File.WriteAllText(getFullPath, streaming);
            }
            else
            {
                Debug.LogError("[ChapterDataTools]you are try to save chapter config in unknown platform");
            }
        }

        /// <summary>
        /// Upserts one record. Unlike the list overload, this also runs in the macOS and Windows
        /// editors.
        /// </summary>
        public virtual void Save(T data)
        {
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.WebGLPlayer ||
                Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (myData.Count != 0)
                {
                    myData = myData.OrderBy(a => a.chapterID).ToList();
                }
                // Walks the sorted list: an equal ID is replaced, and the record is inserted
                // before the first larger ID. If neither happens, the loop ends with i equal to
                // Count and the record is appended. Example: with IDs {1,3,5}, ID 4 goes in at
                // index 2, while ID 7 is added last.
                int i = -1;
                while (++i < myData.Count)
                {
                    if (data.chapterID == myData[i].chapterID)
                    {
                        myData[i] = data;
                        break;
                    }
                    else if (data.chapterID < myData[i].chapterID)
                    {
                        myData.Insert(i, data);
                        break;
                    }
                }
                if (i == myData.Count)
                {
                    myData.Add(data);
                }
                StringBuilder sb = new StringBuilder();
                for (int j = 0, max = myData.Count; j < max; j++)
                {
                    if (myData[j] == null)
                    {
                        continue;
                    }
                    string line = Data2StringLine(myData[j]);
                    line.TrimEnd(',');
                    sb.AppendFormat("{0}\r\n", line);
                }
                string streaming = topicString + "\r\n" + sb.ToString().Trim();
                streaming.TrimEnd("\r\n".ToCharArray());
                File.WriteAllText(getFullPath, streaming);
            }
            else
            {
                Debug.LogError("[ChapterDataTools]you are try to save chapter config in unkown platform");
            }
        }

        public abstract string ReturnPath(bool isChallenge);

        /// <summary>
        /// Starts false, so a loader that has never loaded reads as not ready.
        /// </summary>
        public bool isReady { get; private set; }
        /// <summary>
        /// Replaced by a new empty list at the start of each Load, so readers see no records until
        /// parsing ends.
        /// </summary>
        public List<T> myData { get; protected set; }
        protected string[] boxsThisLine;
        /// <summary>
        /// Index of the next cell in curInfoPtr. The Parse helpers read at this index and move it
        /// forward.
        /// </summary>
        protected int curPtr;
        /// <summary>
        /// The cells the Parse helpers read. Load points it at the current row, and a subclass may
        /// point it at a sub-split of one cell.
        /// </summary>
        protected string[] curInfoPtr;

        public string getFullPath
        {
            get
            {
                return ReturnPath(isChallenge);
            }
        }

        public System.Action OnLoadError;

        /// <summary>
        /// Reads the normal or the challenge table: the header line is skipped and each other line
        /// is split on commas into one record. isReady is set at the end even when the file is
        /// missing, so waiters never hang; OnLoadError reports a missing file.
        /// </summary>
        public System.Collections.IEnumerator Load(bool isChallenge)
        {
            this.isChallenge = isChallenge;
            isReady = false;
            myData = new List<T>();
            WWW www = new WWW(Utils.GetUrl(getFullPath));
            yield return www;
            if (!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text))
            {
                Debug.LogError("[ChapterDataTools]no chapter config at " + getFullPath);
                if (OnLoadError != null)
                {
                    OnLoadError();
                }
            }
            else
            {
                // Splitting on both '\r' and '\n' with empty entries removed accepts CRLF or LF
                // files and drops blank lines. Index 0 is the header.
                string[] lines = www.text.Split("\r\n".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 1; i < lines.Length; i++)
                {
                    // A plain comma split, so no cell can hold a comma; quoting is not understood.
                    boxsThisLine = lines[i].Split(',');
                    // The cell array and cursor are reset for each row, because the Parse helpers
                    // keep no other state.
                    curInfoPtr = boxsThisLine;
                    curPtr = 0;
                    myData.Add(LineStrings2Data(boxsThisLine));
                }
            }
            isReady = true;
        }

        private bool CheckDataExists()
        {
            return true;
        }

        protected abstract string topicString { get; }

        protected abstract string Data2StringLine(T data);
        protected abstract T LineStrings2Data(string[] streaming);

        /// <summary>
        /// Splits the current cell on ';', converts each piece with callback and keeps those not
        /// equal to failValue. The cursor moves only when the cell has at least one piece. Past the
        /// last cell, the list is empty.
        /// </summary>
        protected void Parse<TP>(out List<TP> info, MyAction<TP> callback, TP failValue)
        {
            info = new List<TP>();
            if (curPtr >= curInfoPtr.Length)
            {
                return;
            }
            string[] items = curInfoPtr[curPtr].Split(";".ToArray(), System.StringSplitOptions.RemoveEmptyEntries);
            if (items.Length > 0)
            {
                foreach (var item in items)
                {
                    TP value = callback(item);
                    if (!failValue.Equals(value))
                    {
                        info.Add(value);
                    }
                }
                curPtr++;
            }
        }

        /// <summary>
        /// The numeric and bool overloads share one rule. Past the last cell the value is 0 or
        /// false. A cell that does not convert also yields 0 or false but leaves the cursor in
        /// place, so the following Parse sees the same cell.
        /// </summary>
        protected void Parse(out int info)
        {
            if (curPtr >= curInfoPtr.Length)
            {
                info = 0;
                return;
            }
            if (int.TryParse(curInfoPtr[curPtr], out info))
            {
                curPtr++;
            }
        }

        /// <summary>
        /// Uses invariant culture, matching how the subclasses write floats.
        /// </summary>
        protected void Parse(out float info)
        {
            if (curPtr >= curInfoPtr.Length)
            {
                info = 0;
                return;
            }
            if (float.TryParse(curInfoPtr[curPtr], NumberStyles.Float, CultureInfo.InvariantCulture, out info))
            {
                curPtr++;
            }
        }

        protected void Parse(out bool info)
        {
            if (curPtr >= curInfoPtr.Length)
            {
                info = false;
                return;
            }
            if (bool.TryParse(curInfoPtr[curPtr], out info))
            {
                curPtr++;
            }
        }

        /// <summary>
        /// Always consumes a cell, even an empty one.
        /// </summary>
        protected void Parse(out string info)
        {
            if (curPtr >= curInfoPtr.Length)
            {
                info = string.Empty;
                return;
            }
            info = curInfoPtr[curPtr++];
        }
    }
}
