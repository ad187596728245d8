/*
 * Keeps the chapter tables in memory as a scene singleton and hands out one chapter's combined
 * settings. There are two independent sets of the three loaders, one for the normal tables and one
 * for the challenge tables. Awake creates them, Load or LoadChallenge fills them, and Get or
 * GetChallenge joins the three records that share a chapter ID. Save writes edits back through the
 * normal loaders only and can restart Load. Loading must have started before Save is called,
 * because a loader's record list only exists once its Load has run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ChapterConfig {
    public class ChapterDataTools : com.puzzle.minigame.bases.MonoSingleton<ChapterDataTools> {
        /// <summary>
        /// Set after each completed Load from the three record counts through Utils.GetMin. The
        /// challenge count below is set the same way from the C_ loaders.
        /// </summary>
        public static int totalChapterCount { get; private set; }
        public BasicConfigLoader loadBasicConfig { get; private set; }
        public GameHintLoader loadHintConfig { get; private set; }
        public NewItemConfigLoader newLoadItemConfig { get; private set; }

        public static int C_TotalChapterCount { get; private set; }
        public BasicConfigLoader C_LoadBasicConfig { get; private set; }
        public GameHintLoader C_LoadHintConfig { get; private set; }
        public NewItemConfigLoader C_NewLoadItemConfig { get; private set; }
        void OnDestroy() {
        }
        /// <summary>
        /// The loaders are plain objects, so they exist from Awake on. Their record lists stay null
        /// until a load coroutine runs.
        /// </summary>
        void Awake() {
            loadBasicConfig = new BasicConfigLoader();
            loadHintConfig = new GameHintLoader();
            newLoadItemConfig = new NewItemConfigLoader();
            C_LoadBasicConfig = new BasicConfigLoader();
            C_LoadHintConfig = new GameHintLoader();
            C_NewLoadItemConfig = new NewItemConfigLoader();
        }
        /// <summary>
        /// Guard flags. A second Load or LoadChallenge call made while one is still running ends at
        /// once, without waiting and without raising the end event.
        /// </summary>
        bool isLoading = false;
        bool c_IsLoading = false;
        bool alreadyLoad;
        public IEnumerator Load() {
            float start = Time.realtimeSinceStartup;
            if (!isLoading) {
                isLoading = true;
                // StartCoroutine runs each loader up to its first yield right away, which sets
                // isReady to false before the wait below. A true value left over from an earlier
                // load therefore cannot end the wait early.
                StartCoroutine(loadBasicConfig.Load(false));
                StartCoroutine(newLoadItemConfig.Load(false));
                StartCoroutine(loadHintConfig.Load(false));
                yield return new WaitUntil(() =>
                                loadBasicConfig.isReady &&
                                newLoadItemConfig.isReady &&
                                loadHintConfig.isReady);
                // A missing file leaves that loader's list empty, so its Count of zero goes into
                // the total.
                totalChapterCount = Utils.GetMin(loadBasicConfig.myData.Count, newLoadItemConfig.myData.Count, loadHintConfig.myData.Count);
                isLoading = false;
                if (OnLoadEnd != null) {
                    OnLoadEnd.Invoke(totalChapterCount);
                }
            }
            float end = Time.realtimeSinceStartup;
        }
        /// <summary>
        /// Each Save(T) replaces or inserts the record by chapter ID in the loader's sorted list.
        /// It then rewrites that loader's file at the path chosen by its last Load call, and the
        /// three tables are written one after another.
        /// </summary>
        public void Save(ChapterConfigData data, bool reload) {
            loadBasicConfig.Save(data.basicConfig);
            newLoadItemConfig.Save(data.itemConfig);
            loadHintConfig.Save(data.hintConfig);
            if (reload) {
                // Reload starts Load by method name. If a load is already running, the isLoading
                // guard makes this call do nothing.
                StartCoroutine("Load");
            }
        }
        /// <summary>
        /// Takes the first record with the given ID from each table. If any table lacks that ID, is
        /// empty or is not loaded, the result is null rather than a partial set.
        /// </summary>
        public ChapterConfigData Get(int chapterID) {
            BasicConfig basic = null;
            if (loadBasicConfig.myData != null && loadBasicConfig.myData.Count != 0) {
                basic = loadBasicConfig.myData.FirstOrDefault(i => i.chapterID == chapterID);
            }
            GameItemConfig item = null;
            if (newLoadItemConfig.myData != null && newLoadItemConfig.myData.Count != 0) {
                item = newLoadItemConfig.myData.FirstOrDefault(j => j.chapterID == chapterID);
            }
            GameHintConfig hint = null;
            if (loadHintConfig.myData != null && loadHintConfig.myData.Count != 0) {
                hint = loadHintConfig.myData.FirstOrDefault(k => k.chapterID == chapterID);
            }
            if (basic != null && item != null && hint != null) {
                return new ChapterConfigData {
                    basicConfig = basic,
                    itemConfig = item,
                    hintConfig = hint
                };
            } else {
                return null;
            }
        }

        /// <summary>
        /// Mirrors Load for the C_ loaders, with its own guard flag and end event, so normal and
        /// challenge tables can load at the same time.
        /// </summary>
        public IEnumerator LoadChallenge() {
            float start = Time.realtimeSinceStartup;
            if (!c_IsLoading) {
                c_IsLoading = true;
                StartCoroutine(C_LoadBasicConfig.Load(true));
                StartCoroutine(C_NewLoadItemConfig.Load(true));
                StartCoroutine(C_LoadHintConfig.Load(true));
                yield return new WaitUntil(() =>
                                C_LoadBasicConfig.isReady &&
                                C_NewLoadItemConfig.isReady &&
                                C_LoadHintConfig.isReady);
                C_TotalChapterCount = Utils.GetMin(C_LoadBasicConfig.myData.Count, C_NewLoadItemConfig.myData.Count, C_LoadHintConfig.myData.Count);
                c_IsLoading = false;
                if (C_OnLoadEnd != null) {
                    C_OnLoadEnd.Invoke(C_TotalChapterCount);
                }
            }
            float end = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Same three-way join as Get, done over the challenge tables.
        /// </summary>
        public ChapterConfigData GetChallenge(int chapterID) {
            BasicConfig basic = null;
            if (C_LoadBasicConfig.myData != null && C_LoadBasicConfig.myData.Count != 0) {
                basic = C_LoadBasicConfig.myData.FirstOrDefault(i => i.chapterID == chapterID);
            }
            GameItemConfig item = null;
            if (C_NewLoadItemConfig.myData != null && C_NewLoadItemConfig.myData.Count != 0) {
                item = C_NewLoadItemConfig.myData.FirstOrDefault(j => j.chapterID == chapterID);
            }
            GameHintConfig hint = null;
            if (C_LoadHintConfig.myData != null && C_LoadHintConfig.myData.Count != 0) {
                hint = C_LoadHintConfig.myData.FirstOrDefault(k => k.chapterID == chapterID);
            }
            if (basic != null && item != null && hint != null) {
                return new ChapterConfigData {
                    basicConfig = basic,
                    itemConfig = item,
                    hintConfig = hint
                };
            } else {
                return null;
            }
        }

        /// <summary>
        /// Invoked with the chapter count at the end of LoadChallenge and Load respectively. A null
        /// value means no listener.
        /// </summary>
        public System.Action<int> C_OnLoadEnd;
        public System.Action<int> OnLoadEnd;

        protected override void Init() {
        }

        protected override void DisInit() {
        }
    }
}
