using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using com.puzzle.minigame.bases;
using UnityEngine;

namespace com.puzzle.minigame.tools
{
    /// <summary>
    /// Owns the saved and bundled data files (the ILoad loaders) and reads and writes the keyed
    /// CSV tables. The level counts come from the chapter tables that ChapterDataTools loads.
    /// </summary>
    public class CSVTools : MonoSingleton<CSVTools>
    {
        /// <summary>
        /// The loaders, in load order.
        /// </summary>
        public enum Loader
        {
            WearDataLoader,
            ItemDataLoader,
            UserDataLoader,
            ChapterDataLoader,
            ChallengeDataLoader,
            AdConfigLoader,
            EventConfigLoader,
            GameConfigLoader,
        }

        /// <summary>
        /// True once LoadData has read every loader.
        /// </summary>
        public static bool IsReady { get; private set; }

        public static int totalChapterCount
        {
            get { return ChapterConfig.ChapterDataTools.totalChapterCount; }
        }

        public static int totalChallengeLevelCount
        {
            get { return ChapterConfig.ChapterDataTools.C_TotalChapterCount; }
        }

        public static int getTotalPageNumber
        {
            get { return Mathf.CeilToInt(totalChapterCount / (float)Utils.ChaptersInPage); }
        }

        public static int getTotalDailyNumber
        {
            get { return Mathf.CeilToInt(totalChallengeLevelCount / (float)Utils.LevelsInDay); }
        }

        /// <summary>
        /// True when this start found no saved user data, that is the first start of the app.
        /// </summary>
        public bool FirstEnterApp { get; private set; }

        private Dictionary<Loader, ILoad> _loaders;

        protected override void Init()
        {
            _loaders = new Dictionary<Loader, ILoad>();
            _loaders.Add(Loader.WearDataLoader, new SkinWearLoader());
            _loaders.Add(Loader.ItemDataLoader, new PlayerItemDataLoaderByJson());
            _loaders.Add(Loader.UserDataLoader, new UserDataLoaderByJson());
            _loaders.Add(Loader.ChapterDataLoader, new UserChapterDataLoaderByJson());
            _loaders.Add(Loader.ChallengeDataLoader, new UserChallengeChapterDataLoaderByJson());
            _loaders.Add(Loader.AdConfigLoader, new AdConfigLoaderByJson());
            _loaders.Add(Loader.EventConfigLoader, new StatisticsEventLoaderByJson());
            _loaders.Add(Loader.GameConfigLoader, new GameConfigLoaderByJson());
            // Items are matched to their wear slots, and the user's bag and equipment to the
            // items, so each waits for the one before.
            _loaders[Loader.ItemDataLoader].LoadUntilReady = new List<ILoad> { _loaders[Loader.WearDataLoader] };
            _loaders[Loader.UserDataLoader].LoadUntilReady = new List<ILoad> { _loaders[Loader.ItemDataLoader] };
        }

        protected override void DisInit()
        {
        }

        public T GetLoader<T>(Loader loader) where T : ILoad
        {
            return _loaders[loader] as T;
        }

        /// <summary>
        /// Reads the wear item table, then starts every loader at once (each waits for its
        /// LoadUntilReady) and ends when all are read. On the first start the new data is saved
        /// and Root's first-start gift is given.
        /// </summary>
        public IEnumerator LoadData()
        {
            IsReady = false;
            // Hats and glasses join the item list in the wear table's callback, so the table is
            // read first: the user's bag and equipment then find them in.
            bool wearItemsRead = false;
            GameItem.DressData.Instance.GetData(_items => wearItemsRead = true);
            yield return new WaitUntil(() => wearItemsRead);
            int running = _loaders.Count;
            foreach (ILoad load in _loaders.Values)
            {
                StartCoroutine(RunLoader(load, () => running--));
            }
            yield return new WaitUntil(() => running == 0);
            FirstEnterApp = _loaders[Loader.UserDataLoader].FirstLoad;
            IsReady = true;
            if (FirstEnterApp)
            {
                Root.OnFirstEnterApp();
                WriteFile();
            }
        }

        private IEnumerator RunLoader(ILoad load, Action done)
        {
            yield return load.LoadData();
            done();
        }

        /// <summary>
        /// Saves every loader that has been read; one still loading is skipped, so a save made
        /// while loading never writes data that is not there yet.
        /// </summary>
        public void WriteFile()
        {
            foreach (ILoad load in _loaders.Values)
            {
                if (load.IsReady)
                {
                    load.WriteFile();
                }
            }
        }

        /// <summary>
        /// Hands the file's text, trimmed, to the callback; nothing is called when it is missing.
        /// </summary>
        public static void ReadText(string path, Action<string> callback)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("[CSVTools]no file " + path);
                return;
            }
            callback(File.ReadAllText(path).Trim());
        }

        /// <summary>
        /// Reads the saved table when it exists, else the bundled one, and hands over its rows keyed
        /// by the header's column names; a missing cell reads as empty, and with neither file the
        /// list is empty.
        /// </summary>
        public static void ReadCSVWithPaths(string savePath, string originPath, Action<List<Dictionary<string, string>>> callback)
        {
            instance.StartCoroutine(ReadCSV(File.Exists(savePath) ? savePath : originPath, callback));
        }

        /// <summary>
        /// Reads like the other loaders, through WWW, so the rows reach the callback once the read
        /// is done, not within the call.
        /// </summary>
        private static IEnumerator ReadCSV(string path, Action<List<Dictionary<string, string>>> callback)
        {
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            WWW www = new WWW(Utils.GetUrl(path));
            yield return www;
            if (!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text))
            {
                Debug.LogError("[CSVTools]no table " + path);
                callback(rows);
                yield break;
            }
            string[] lines = www.text.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length > 0)
            {
                string[] header = lines[0].Split(',').Select(x => x.Trim()).ToArray();
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] cells = lines[i].Split(',');
                    Dictionary<string, string> row = new Dictionary<string, string>();
                    for (int j = 0; j < header.Length; j++)
                    {
                        row[header[j]] = j < cells.Length ? cells[j].Trim() : string.Empty;
                    }
                    rows.Add(row);
                }
            }
            callback(rows);
        }

        /// <summary>
        /// Writes the rows with the first row's keys as the header; an empty list writes nothing,
        /// so the saved table is never emptied.
        /// </summary>
        public static void SaveCSV(string path, List<Dictionary<string, string>> rows)
        {
            if (rows == null || rows.Count == 0)
            {
                return;
            }
            List<string> header = rows[0].Keys.ToList();
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Join(",", header));
            foreach (Dictionary<string, string> row in rows)
            {
                sb.Append('\n');
                sb.Append(string.Join(",", header.Select(key => row.ContainsKey(key) ? row[key] : string.Empty)));
            }
            File.WriteAllText(path, sb.ToString());
        }
    }
}
