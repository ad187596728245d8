/*
 * Two abstract ILoad bases turn file text into objects through Data2Object and turn objects back
 * into text through Object2Data. The CSV base keeps the parsed grid in DataArray, while the JSON
 * base hands whole text to subclass hooks through jsonTxt. Local files pass through UnLock when
 * read and Lock when written; origin files are read unchanged.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using UnityEngine;
using DataStatistics;
using com.privacy.sdk;

namespace com.puzzle.minigame.tools
{
    public abstract class ICsvLoader : ILoad
    {
        /// <summary>
        /// 存本地读进来的所有数据
        /// </summary>
        protected string[][] DataArray;

        protected override IEnumerator LoadOriginFile()
        {
            // An empty origin path means there is no bundled file, so nothing is parsed and
            // Data2Object is not called.
            if (OriginFilePath != string.Empty)
            {
                WWW www = new WWW(Utils.GetUrl(OriginFilePath));
                yield return www;
                // The char array splits on either '\r' or '\n', and RemoveEmptyEntries drops the
                // blanks, so "a,b\r\n\r\nc,d" gives two lines, "a,b" and "c,d".
                string[] Lines = www.text.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                www.Dispose();
                DataArray = new string[Lines.Length][];
                for (int i = 0; i < Lines.Length; i++)
                {
                    // Each comma starts a new cell, so "1,red,3" becomes three cells, and rows may
                    // differ in length.
                    DataArray[i] = Lines[i].Split(',');
                }
                Data2Object();
            }
            yield break;
        }


        protected override IEnumerator LoadLocalFile()
        {
            using (WWW www = new WWW(Utils.GetUrl(LocalFilePath)))
            {
                yield return www;
                // Parsing is the same as for the origin file, except that the text first goes
                // through UnLock, matching Lock in WriteFile.
                string[] Lines = UnLock(www.text).Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                DataArray = new string[Lines.Length][];
                for (int i = 0; i < Lines.Length; i++)
                {
                    DataArray[i] = Lines[i].Split(',');
                }
                Data2Object();
            }
            yield break;
        }

        public override void WriteFile()
        {
            Object2Data();
            StringBuilder _sb = new StringBuilder();
            for (int i = 0; i < DataArray.Length; i++)
            {
                for (int j = 0; j < DataArray[i].Length; j++)
                {
                    _sb.Append(DataArray[i][j]);
                    if (j < DataArray[i].Length - 1)
                    {
                        _sb.Append(",");
                    }
                }
                // Rows end with '\r' alone, which the loaders accept because '\r' is one of their
                // split characters.
                _sb.Append("\r");
            }
            _sb = new StringBuilder(_sb.ToString().TrimEnd('\r'));
            string txt = Lock(_sb);
            FileStream file = new FileStream(LocalFilePath, FileMode.Create);
            byte[] bts = new UTF8Encoding().GetBytes(txt);
            file.Write(bts, 0, bts.Length);
            file.Close();
        }
    }

    public abstract class IJsonLoader : ILoad
    {
        /// <summary>
        /// This is a shared buffer: loads fill it before Data2Object, and Object2Data fills it
        /// before WriteFile reads it.
        /// </summary>
        private string jsonTxt;

        protected abstract string Object2JsonData();
        protected abstract void JsonData2Object(string jsonText);
        protected sealed override void Object2Data()
        {
            jsonTxt = Object2JsonData();

        }
        protected sealed override void Data2Object()
        {
            JsonData2Object(jsonTxt);
        }

        protected virtual void OnLoadFail()
        {

        }

        public override void WriteFile()
        {
            Object2Data();
            // A loader that returns an empty string from Object2JsonData writes nothing, and the
            // existing local file is left untouched.
            if (jsonTxt != string.Empty)
            {
                string txt = Lock(new StringBuilder(jsonTxt));
                FileStream file = new FileStream(LocalFilePath, FileMode.Create);
                byte[] bts = new UTF8Encoding().GetBytes(txt);
                file.Write(bts, 0, bts.Length);
                file.Close();
            }
        }

        protected override IEnumerator LoadLocalFile()
        {

            using (WWW www = new WWW(Utils.GetUrl(LocalFilePath)))
            {
                yield return www;
                jsonTxt = UnLock(www.text);
                // The load succeeds only if both the raw text and the unlocked text are non-empty;
                // otherwise, or if deserializing throws, OnLoadFail supplies defaults.
                if (www.text != string.Empty && jsonTxt!=string.Empty)
                {
                    try
                    {
                        Data2Object();
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError("[CSVTools LoadLocalFile]" + e);
                        OnLoadFail();
                    }
                }
                else
                {
                    OnLoadFail();
                }
            }
        }
        protected override IEnumerator LoadOriginFile()
        {

            using (WWW www = new WWW(Utils.GetUrl(OriginFilePath)))
            {
                yield return www;
                if (www.text != string.Empty)
                {
                    // Origin text is used without UnLock and without the try/catch that the local
                    // path has.
                    jsonTxt = www.text;
                    Data2Object();
                }
                else
                {
                    OnLoadFail();
                }
            }
        }
    }
}
