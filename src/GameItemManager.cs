/*
 * Builds an editor palette of buttons for one item type and spawns the chosen item at the screen
 * centre. Each manager registers itself by type in a shared static table in Awake, so other code
 * can reach it through Get. In Start it loads the prefabs for its type, looks up button icons by
 * prefab name, creates one button per prefab and then hides itself. Clicking a button calls
 * CreateItem, which sets up the item's info and selects it. Select steps a shared cursor through
 * all live items.
 */
using System.Collections.Generic;
using UnityEngine;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;

public class GameItemManager : MonoBehaviour
{
  public GameObject btnPrefab;
  string _resourceLoadPath;//加载路径
  public ChapterConfig.GameItemConfig.ItemType type;
  public const int DEFAULT_ORDER_LAYER = -5;
  GameObject[] resources;
  /// <summary>
  /// Shared by every manager and created by the first Awake, so only managers that have run Awake
  /// can be found.
  /// </summary>
  static Dictionary<ChapterConfig.GameItemConfig.ItemType, GameItemManager> allActiveManager;
  public string defaultLayerName = "UI";
  Dictionary<string, Sprite> allBtnIcon;

  public static GameItemManager Get(ChapterConfig.GameItemConfig.ItemType type)
  {
    if (allActiveManager.ContainsKey(type))
      return allActiveManager[type];
    Debug.LogError("Not Find Manager type of " + type);
    return null;
  }

  void Awake()
  {
    if (null == allActiveManager)
      allActiveManager = new Dictionary<ChapterConfig.GameItemConfig.ItemType, GameItemManager>();

    // A second manager with the same type is not registered and only logs an error.
    if (!allActiveManager.ContainsKey(type))
      allActiveManager.Add(type, this);
    else
      Debug.LogError("game item manager already has a manager type of " + type);
  }

  void OnDestroy()
  {
    // A duplicate that was never registered leaves the registered manager in place.
    if (allActiveManager.ContainsKey(type) && allActiveManager[type] == this)
      allActiveManager.Remove(type);
  }


  void Start()
  {
    _resourceLoadPath = "prefabs/goods/" + Utils.GetTypePath(type);

    // Player loads one fixed prefab and Enemy loads four named prefabs in a fixed order. Any other
    // type loads the whole folder, and buttons follow the array order.
    if (type == ChapterConfig.GameItemConfig.ItemType.Player)
    {
      resources = new GameObject[1];
      resources[0] = Resources.Load<GameObject>(_resourceLoadPath + "/Cat");
    }
    else if (type == ChapterConfig.GameItemConfig.ItemType.Enemy)
    {
      resources = new GameObject[4];
      resources[0] = Resources.Load<GameObject>(_resourceLoadPath + "/character");
      resources[1] = Resources.Load<GameObject>(_resourceLoadPath + "/fish");
      resources[2] = Resources.Load<GameObject>(_resourceLoadPath + "/key");
      resources[3] = Resources.Load<GameObject>(_resourceLoadPath + "/monkey");
    }
    else
    {
      resources = Resources.LoadAll<GameObject>(_resourceLoadPath);
    }
    
    allBtnIcon = new Dictionary<string, Sprite>();

    // Keys are sprite names, so two icons with the same name make Add throw.
    Sprite[] icons = MonoSingleton<PoolManager>.instance.LoadAll<Sprite>("levelEditor/Texture/BtnIcon");
    foreach (var item in icons)
    {
      allBtnIcon.Add(item.name,item);
    }
    
    CreateBtn();
    gameObject.SetActive(false);
  }

  /// <summary>
  /// One cursor is shared by all managers, and it is not tied to any single item type.
  /// </summary>
  public static int curSelectIndex = -1;

  public static void Select(bool right)
  {
    if (right)
      curSelectIndex++;
    else
      curSelectIndex--;

    // The cursor wraps around. With 3 items, stepping right from 2 gives 3 and wraps to 0, and
    // stepping left from 0 gives -1 and wraps to 2. With no items, nothing is selected.
    int index = curSelectIndex;
    var items = FindObjectsOfType<GameItemOperation>();

    if (index >= items.Length)
      index = curSelectIndex = 0;
    if (index < 0)
      index = curSelectIndex = items.Length - 1;

    if (index < items.Length && index >= 0)
      items[index].Select();
  }

  void CreateBtn()
  {
    Transform content = transform.Find("Viewport/Content");

    for (int i = 0, len = resources.Length; i < len; i++)
    {
      var go = Instantiate(btnPrefab);
      go.transform.SetParent(content);
      go.transform.position = Vector3.zero;
      go.transform.localScale = Vector3.one;
      var btn = go.GetComponent<UnityEngine.UI.Button>();
      // A per-iteration copy, so each listener spawns its own prefab and not the last one.
      int index = i;

      btn.onClick.AddListener(() =>
      {
        CreateItem(resources[index]);
      });

      // A named icon is used first, then the prefab's SpriteRenderer sprite. If neither exists,
      // the button keeps the image from btnPrefab.
      Sprite icon = null;
      if (allBtnIcon.ContainsKey(resources[index].name))
        icon = allBtnIcon[resources[index].name];

      if (null != icon)
        btn.GetComponent<UnityEngine.UI.Image>().sprite = icon;
      else if (!resources[index].GetComponent<SpriteRenderer>()) { continue; }
      else
        btn.GetComponent<UnityEngine.UI.Image>().sprite = resources[index].GetComponent<SpriteRenderer>().sprite;
    }
  }

  public void CreateItem(GameObject go)
  {
    var item = Instantiate(go);
    if (go.name.Contains("(Clone)"))
    {
      go.name = go.name.Replace("(Clone)", "");
      Debug.LogError("Trim End " + go.name);
    }

    Vector3 screenMidPos;
    Vector3 point = new Vector3(Screen.width / 2f, Screen.height / 2f);
    // Setting z to the negated camera z puts the point at world z 0 for a camera on the negative z
    // axis. z is then forced to 0 anyway.
    point.z = -Camera.main.transform.position.z;
    screenMidPos = point;

    Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenMidPos);
    worldPos.z = 0;
    item.transform.position = worldPos;
    item.name = go.name;
    var itemSc = item.GetComponent<GameItemOperation>();
    if (!itemSc)
      itemSc = item.AddComponent<GameItemOperation>();

    // The instance ID serves as the item's scene ID.
    itemSc.itemInfo.ItemIdInScene = itemSc.GetInstanceID();

    itemSc.DestroyNoNeedCompInEditor();

    itemSc.itemInfo.ItemName = go.name;
    itemSc.itemInfo.Type = type;
    itemSc.itemInfo.LayerName = defaultLayerName;
    // New items start at sort order -5. JointParent starts at -4, so it draws above the other
    // types at their defaults.
    itemSc.itemInfo.SortInLayer = DEFAULT_ORDER_LAYER;
    if (type == ChapterConfig.GameItemConfig.ItemType.JointParent)
      itemSc.itemInfo.SortInLayer += 1;

    if (type == ChapterConfig.GameItemConfig.ItemType.Player)
    {
      // Player items are always named Cat, whatever the prefab is called.
      item.name = "Cat";
      itemSc.itemInfo.ItemName = "Cat";
    }

    itemSc.SetLayer(itemSc.itemInfo.SortInLayer, defaultLayerName);
    itemSc.Select();
  }
}
