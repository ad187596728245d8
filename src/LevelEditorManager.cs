using System.Collections.Generic;
using System.Linq;
using ChapterConfig;
using com.puzzle.minigame.bases;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level editor's hub: it owns the editor canvas, shows the selected item's information and
/// short hints on it, and saves the level being edited.
/// The canvas is the Canvas under this object, or the prefab levelEditor/Prefab/MainCanvas made
/// under it; the information texts are MainCanvas/Information/Name, Position and Mass, the hint
/// text is MainCanvas/Hint.
/// </summary>
public class LevelEditorManager : MonoSingleton<LevelEditorManager>
{
    private const float HintShowTime = 2f;

    /// <summary>
    /// True once the editor canvas is in place.
    /// </summary>
    public bool IsReady { get; private set; }

    public static Canvas MainCanvas { get; private set; }

    private void Start()
    {
        Canvas canvas = GetComponentInChildren<Canvas>(true);
        if (null == canvas)
        {
            GameObject prefab = Resources.Load<GameObject>("levelEditor/Prefab/MainCanvas");
            if (null != prefab)
            {
                GameObject go = Instantiate(prefab, transform);
                go.name = "MainCanvas";
                canvas = go.GetComponentInChildren<Canvas>(true);
            }
        }
        if (null == canvas)
        {
            Debug.LogError("[LevelEditorManager] no editor canvas");
        }
        MainCanvas = canvas;
        ResetItemInformation();
        SetText("Hint", string.Empty, false);
        JoinButtons();
        BeginHintRecording();
        IsReady = true;
    }

    /// <summary>
    /// The canvas buttons: Tabs/&lt;type&gt; shows the palette of that item type under Palettes
    /// (each palette hides itself once it has built its item buttons); Control/Attach and
    /// Control/Alignment set GameItemOperation's mode; Control/Save saves the level as the chapter
    /// after the last one the game has; Control/DeleteHint and Control/ClearHint take back the last
    /// hint line or all of them; Control/SaveMass saves the goods' masses.
    /// </summary>
    private void JoinButtons()
    {
        if (null == MainCanvas)
        {
            return;
        }
        GameItemManager[] palettes = MainCanvas.GetComponentsInChildren<GameItemManager>(true);
        foreach (GameItemManager palette in palettes)
        {
            GameItemManager shown = palette;
            OnClick("Tabs/" + palette.type, () =>
            {
                foreach (GameItemManager other in palettes)
                {
                    other.gameObject.SetActive(other == shown);
                }
            });
        }
        OnClick("Control/Attach", () => GameItemOperation.SetControlAttribute = GameItemSetAttribute.Attach);
        OnClick("Control/Alignment", () => GameItemOperation.SetControlAttribute = GameItemSetAttribute.Alignment);
        OnClick("Control/Save", () => Save(ChapterDataTools.totalChapterCount));
        OnClick("Control/DeleteHint", () => GameHintManager.DeleteLastHint());
        OnClick("Control/ClearHint", () =>
        {
            MonoSingleton<GameHintManager>.instance.ClearHint();
            BeginHintRecording();
        });
        OnClick("Control/SaveMass", () => MonoSingleton<ResourcesConfig>.instance.SaveMass());
    }

    /// <summary>
    /// A recorded hint line's time counts from here.
    /// </summary>
    private static void BeginHintRecording()
    {
        MonoSingleton<GameHintManager>.instance.startTime = Time.time;
    }

    private static void OnClick(string path, UnityEngine.Events.UnityAction action)
    {
        MainCanvas.transform.Find(path).GetComponent<Button>().onClick.AddListener(action);
    }

    #region item information

    /// <summary>
    /// Shows the name, scene id, type, position and mass of the selected item.
    /// </summary>
    public static void UpdateItemInformation(GameItemOperation item)
    {
        if (null == item)
        {
            ResetItemInformation();
            return;
        }
        var info = item.itemInfo;
        SetText("Information/Name", string.Format("{0} [{1}] {2}", info.ItemName, info.ItemIdInScene, info.Type), true);
        UpdatePositionText(item);
        UpdateMassInformation(MonoSingleton<ResourcesConfig>.instance.GetBasicMass(info.ItemName), item.GetCurrentMass());
    }

    /// <summary>
    /// Shows where the item is now, as it is dragged.
    /// </summary>
    public static void UpdatePositionText(GameItemOperation item)
    {
        if (null == item)
        {
            return;
        }
        Vector3 position = item.transform.position;
        SetText("Information/Position", string.Format("X {0:0.00}  Y {1:0.00}", position.x, position.y), true);
    }

    /// <summary>
    /// The mass of the item's prefab and the mass this item gets at its scale.
    /// </summary>
    public static void UpdateMassInformation(float basicMass, float currentMass)
    {
        SetText("Information/Mass", string.Format("Mass {0} ({1:0.##})", basicMass, currentMass), true);
    }

    /// <summary>
    /// Clears the information once nothing is selected.
    /// </summary>
    public static void ResetItemInformation()
    {
        SetText("Information/Name", string.Empty, true);
        SetText("Information/Position", string.Empty, true);
        SetText("Information/Mass", string.Empty, true);
    }

    #endregion

    /// <summary>
    /// Shows a short message on the editor canvas for two seconds; a newer one replaces it.
    /// </summary>
    public static void ShowEditorHint(string hint)
    {
        Debug.Log("[LevelEditor] " + hint);
        SetText("Hint", hint, true);
        if (null != instance)
        {
            instance.CancelInvoke("HideEditorHint");
            instance.Invoke("HideEditorHint", HintShowTime);
        }
    }

    private void HideEditorHint()
    {
        SetText("Hint", string.Empty, false);
    }

    /// <summary>
    /// Saves the level being edited as the chapter chapterID: the chapter's basic settings (a
    /// plain default when the chapter is new), every placed item as it stands now and the hint
    /// lines recorded so far. ChapterDataTools writes the three tables and reads them again.
    /// </summary>
    public void Save(int chapterID)
    {
        ChapterDataTools tools = MonoSingleton<ChapterDataTools>.instance;

        BasicConfig basic = null;
        if (null != tools.loadBasicConfig.myData)
        {
            basic = tools.loadBasicConfig.myData.FirstOrDefault(x => x.chapterID == chapterID);
        }
        if (null == basic)
        {
            basic = new BasicConfig();
            basic.chapterID = chapterID;
            // No limit, written as the game's own tables write it: CuttingGame opens the victory
            // only for a level whose limits hold NULL or LimitLine.
            basic.playerLimit = new[] { PlayerLimit.NULL };
            basic.playerLimitParameter = new[] { 0 };
            basic.screenHeightScale = 1;
            basic.screenWidthScale = 1;
        }

        GameItemConfig items = new GameItemConfig();
        items.chapterID = chapterID;
        items.ItemsInfo = new List<GameItemConfig.ItemInfoConfig>();
        foreach (var operation in FindObjectsOfType<GameItemOperation>())
        {
            items.ItemsInfo.Add(operation.GenerateItemInfo());
        }

        GameHintConfig hints = new GameHintConfig();
        hints.chapterID = chapterID;
        hints.lines = new List<GameHintConfig.line>(MonoSingleton<GameHintManager>.instance.hints);

        tools.Save(new ChapterConfigData
        {
            basicConfig = basic,
            itemConfig = items,
            hintConfig = hints
        }, true);
        BeginHintRecording();
        ShowEditorHint("Level " + (chapterID + 1) + " saved");
    }

    private static void SetText(string path, string text, bool active)
    {
        if (null == MainCanvas)
        {
            return;
        }
        Transform node = MainCanvas.transform.Find(path);
        if (null == node)
        {
            return;
        }
        node.gameObject.SetActive(active);
        Text textComponent = node.GetComponent<Text>();
        if (null != textComponent)
        {
            textComponent.text = text;
        }
    }

    protected override void Init()
    {
    }

    protected override void DisInit()
    {
        MainCanvas = null;
    }
}
