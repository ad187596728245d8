/*
 * Boots the level editor once per run. The first EditorRoot survives scene loads, sets up
 * configuration and starts two coroutines: one loads chapter data, the other waits for the needed
 * managers and then initialises audio, pools, events, layers and CSV data.
 */
using System.Collections;
using UnityEngine;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.CatActor;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.tools;

public class EditorRoot : MonoBehaviour
{
    private static EditorRoot SingleRoot;

    private void Awake()
    {
        if (null == SingleRoot)
        {
            SingleRoot = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A second EditorRoot destroys itself and returns early, so configuration and the
            // coroutines run only for the first one.
            Destroy(gameObject);
            return;
        }

        ConfigSettings.Configs.InitConfig();
        ConfigSettings.Configs.instance.VersionType = ConfigSettings.VersionType.Version_A;
        var viewRoot = GameObject.Find("ViewRoot");
        DontDestroyOnLoad(viewRoot);
        StartCoroutine(MonoSingleton<ChapterConfig.ChapterDataTools>.instance.Load());
        StartCoroutine(InitGame());
    }

    IEnumerator InitGame()
    {
        //等待editor 管理器创建结束
        yield return new WaitUntil(() => MonoSingleton<LevelEditorManager>.instance.IsReady &&
                                         null != MonoSingleton<GameHintManager>.instance &&
                                         null != MonoSingleton<AudioManager>.instance &&
                                         null != MonoSingleton<ResourcesConfig>.instance);
        // These calls run only after the wait above has seen every listed manager exist.
        MonoSingleton<AudioManager>.instance.InitAudio();
        MonoSingleton<PoolManager>.instance.PoolInit();
        CSharpSingletion<EventManager>.Instance.InitEventCenter();
        Model<LayerManager>.Instance.Init();
        // Yielding on the CSV load keeps this coroutine alive until that load finishes.
        yield return MonoSingleton<CSVTools>.instance.LoadData();
    }
}
