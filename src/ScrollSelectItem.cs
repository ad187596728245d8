/*
 * Builds a horizontally dragged carousel that reuses a small, fixed set of item nodes to cover a
 * longer item list. ScrollSelectItemInitArgs holds the layout settings. ScrollSelectItem sizes the
 * content, creates ItemNumber SkinRect nodes from a pooled prefab, and hands them to OnInitFinish.
 * Each frame, a node pushed past one spacing beyond the end slots is moved to the opposite end,
 * and its Id shifts by ItemNumber. OnSkinNodeTurn then lets the caller refill that node. The
 * middle node becomes the static SkinRect.CurrentSelect. SkinRect draws one item's Normal or VIP
 * card, including its lock, equip and countdown state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GameItem;
using Assets.SimpleLocalization;
using Object = UnityEngine.Object;

public class ScrollSelectItemInitArgs
{
  public RectTransform       Content;
  public Action<List<SkinRect>> OnInitFinish;

  public ScrollSelectItemInitArgs(RectTransform content, int totalItemNumber)
  {
    Content         = content;
    TotalItemNumber = totalItemNumber;
  }

  /// <summary>
  /// These defaults apply to every new instance; the constructor overrides only TotalItemNumber.
  /// </summary>
  public int TotalItemNumber = 20;
  public float Spacing = 50;
  public Vector2 ItemNormalSize = new Vector2(170, 265);
  public int ItemNumber = 3;
}

public class ScrollSelectItem : MonoBehaviour
{
  [SerializeField]
  private RectTransform _content;

  [SerializeField]
  private ScrollSelectItemInitArgs curArgs;

  private bool _isReady = false;
  public  Action<SkinRect>   OnSkinNodeTurn;

  [SerializeField]
  private List<SkinRect> _nodeList;
  [SerializeField]
  private Vector2        _leftVec;
  [SerializeField]
  private Vector2        _rightVec;
  [SerializeField]
  private Vector2        _midVec;
  [SerializeField]
  private Vector2        _offsetPerNode;

  public void Init(ScrollSelectItemInitArgs args)
  {
    if (null == args.Content)
    {
      this.enabled = false;
      return;
    }

    _content = args.Content;
    StartCoroutine("InitSchedule", args);
  }

  IEnumerator InitSchedule(ScrollSelectItemInitArgs args)
  {
    // Destroy is deferred until the end of the frame, so the loop reads childCount once and the
    // child indexes stay valid.
    for (int i = 0, len = args.Content.childCount; i < len; ++i)
    {
      Destroy(args.Content.GetChild(i).gameObject);
    }

    var contentSize = new Vector2(args.ItemNormalSize.x, args.ItemNormalSize.y);
    // With the defaults, there are 22 slots and the width is 170 * 22 + 50 * 23 = 4890.
    var totalItemZone = args.TotalItemNumber + 2 /* 左右留有空间 */;
    contentSize.x *= totalItemZone;
    contentSize.x += args.Spacing * ( totalItemZone + 1 );
    _content.sizeDelta = contentSize;
    _content.anchoredPosition = Vector2.zero;
    curArgs = args;

    bool isSingle = curArgs.ItemNumber % 2 != 0;
    float offsetX = args.ItemNormalSize.x + args.Spacing;
    // For 4890 the first slot centre is -2445 + 85 = -2360, and each later node is 220 further
    // right. An even ItemNumber moves the row a further 110 left.
    Vector2 posLeft = new Vector2(-contentSize.x / 2 + args.ItemNormalSize.x / 2, 0);
    if (false == isSingle)
    {
      Vector2 adjustPos = new Vector2(offsetX / 2, 0);
      posLeft -= adjustPos;
    }

    _nodeList = new List<SkinRect>();
    SkinRect.ResetProgress();

    RectTransform parent = _content;
    GameObject skinRectPrefab = com.puzzle.minigame.manager.PoolManager.instance.LoadPrefab<GameObject>("views/DressingViewNeed/SkinRect");
    for (int i = 0, ient = curArgs.ItemNumber; i < ient; ++i)
    {
      GameObject                skinNode = Object.Instantiate(skinRectPrefab, parent);
      SkinRect sr       = skinNode.gameObject.AddComponent<SkinRect>();
      // Ids start at -1, so three nodes get -1, 0 and 1. The turn bounds in SkinNodeTurn use the
      // same offset.
      sr.Id = i - 1;
      _nodeList.Add(sr);
      RectTransform node     = skinNode.GetComponent<RectTransform>();
      if (null == node)
        continue;

      Vector2 posit = posLeft;
      posit.x += i * offsetX;
      node.anchoredPosition = posit;
      skinNode.SetActive(false);
    }

    // The world positions of the first and last nodes become the fixed slot ends. _offsetPerNode
    // is the world-space gap between neighbours, and the snapping in Update relies on it.
    _leftVec = _nodeList[0].SkinNode.position;
    _rightVec = _nodeList[_nodeList.Count - 1].SkinNode.position;
    _offsetPerNode = new Vector2((_rightVec.x - _leftVec.x) / (_nodeList.Count - 1), 0);
    _midVec = (_leftVec + _rightVec) / 2;

    // Resumes after the frame has rendered, so the old children are gone before the caller
    // receives the nodes.
    yield return new WaitForEndOfFrame();
    if (null != args.OnInitFinish)
    {
      args.OnInitFinish(_nodeList);
    }
    _isReady        = true;
    this.enabled    = true;
  }

  /// <summary>
  /// Returns false when the move would leave the Id range. With ItemNumber 3 and TotalItemNumber
  /// 20, Ids stay within -1..20. That gives 22 values, matching the slot count from InitSchedule. A
  /// node with Id 18 is not moved right, because 21 &gt; 20, and one with Id 1 is not moved left,
  /// because -2 &lt; -1.
  /// </summary>
  bool SkinNodeTurn(SkinNodeTurnType type)
  {
    SkinRect node = null;
    if (type == SkinNodeTurnType.Left2Right)
    {
      SkinRect skin = _nodeList[0];
      if (skin.Id + curArgs.ItemNumber > curArgs.TotalItemNumber)
      {
        return false;
      }

      _nodeList.RemoveAt(0);
      // The recycled node is placed one gap beyond the current last node, not at a slot. This
      // keeps the row continuous while the user drags.
      skin.SkinNode.position = (Vector2)_nodeList[_nodeList.Count - 1].SkinNode.position + _offsetPerNode;
      skin.Id               += curArgs.ItemNumber;
      _nodeList.Add(skin);
      node = skin;
    }
    else if (type == SkinNodeTurnType.Right2Left)
    {
      SkinRect skin = _nodeList[_nodeList.Count - 1];
      if (skin.Id - curArgs.ItemNumber < 0 - 1)
      {
        return false;
      }

      _nodeList.RemoveAt(_nodeList.Count - 1);
      skin.SkinNode.position = (Vector2)_nodeList[0].SkinNode.position - _offsetPerNode;
      skin.Id               -= curArgs.ItemNumber;
      _nodeList.Insert(0, skin);
      node                  = skin;
    }

    if (null != OnSkinNodeTurn && null != node)
    {
      OnSkinNodeTurn(node);
    }

    return true;
  }

  // Update is called once per frame
  void Update()
  {
    if (false == _isReady)
      return;

    // A loop is used because a fast drag can push several nodes out in one frame. The loop stops
    // at the Id bounds so that it cannot spin forever.
    while (_nodeList[0].Check(_leftVec - _offsetPerNode) == SkinRect.SkinNodeCheckResult.OverLeft)
    {
      if (false == SkinNodeTurn(SkinNodeTurnType.Left2Right))
        break;
    }

    while (_nodeList[_nodeList.Count - 1].Check(_rightVec + _offsetPerNode) == SkinRect.SkinNodeCheckResult.OverRight)
    {
      if (false == SkinNodeTurn(SkinNodeTurnType.Right2Left))
        break;
    }

    for (int i = 0, ient = _nodeList.Count; i < ient; ++i)
    {
      // The node at index Count / 2 is selected: index 1 with 3 nodes and index 2 with 4 nodes.
      _nodeList[i].UpdateSelect(i == _nodeList.Count / 2);
    }
    
    bool mouseButton = Input.GetMouseButton(0);
    // While the primary mouse button is held, the nodes keep their dragged positions.
    if (true == mouseButton)
      return;

    for (int i = 0, ient = _nodeList.Count; i < ient; ++i)
    {
      Vector3 pos = _nodeList[i].SkinNode.position;
      // Each frame, every node moves halfway toward its slot, so positions settle over several
      // frames. Going through Vector2 sets z to 0.
      pos = Vector2.Lerp(pos, _leftVec + _offsetPerNode * i, 0.5f);
      _nodeList[i].SkinNode.position = pos;
    }
  }
}

public class SkinRect : MonoBehaviour
{
  public  int       Id;
  public  RectTransform  SkinNode;
  /// <summary>
  /// Shared by every SkinRect. Check adds 1 for each left overrun and subtracts 1 for each right
  /// overrun, and ResetProgress sets it back to 0.
  /// </summary>
  static  int            _progress = 0;
  /// <summary>
  /// Static, so one selection is shared across all nodes.
  /// </summary>
  public static SkinRect CurrentSelect { get; private set; }
  private DressingData _dressingData;

  private Text   _normalItemTopicText;
  private Text   _countDownText;
  private Button _button;
  private bool   _unlockAndActiveBtn = false;

  public static void ResetProgress()
  {
    _progress = 0;
  }

  void Awake()
  {
    SkinNode = GetComponent<RectTransform>();
    _normalItemTopicText = SkinNode.Find("Normal/Text").GetComponent<Text>();
    _countDownText = SkinNode.Find("Normal/CountDown").GetComponent<Text>();
    _countDownText.text = string.Empty;
  }

  void Start()
  {
    InvokeRepeating("UpdateCountDown", 0.1f, 1);
  }

  void OnDestroy()
  {
    CancelInvoke();
  }

  public enum SkinNodeCheckResult
  {
    InRange,
    OverLeft,
    OverRight,
  }

  public SkinNodeCheckResult Check(Vector2 pos)
  {
    // Only x is compared, and an exactly equal x counts as InRange.
    if (SkinNode.position.x < pos.x)
    {
      _progress++;
      return SkinNodeCheckResult.OverLeft;
    }
    else if (SkinNode.position.x > pos.x)
    {
      _progress--;
      return SkinNodeCheckResult.OverRight;
    }
    return SkinNodeCheckResult.InRange;
  }

  public static SkinRect[] GetAllActive()
  {
    return Object.FindObjectsOfType<SkinRect>();
  }

  /// <summary>
  /// Only a change of selection does anything. The old node shrinks, this node grows, and
  /// DressingView equips its item. A false argument is ignored, so deselection happens only when
  /// another node is selected. _dressingData must already be set by InitBtn.
  /// </summary>
  public void UpdateSelect(bool isSelect)
  {
    if (isSelect && CurrentSelect != this)
    {
      if (null != CurrentSelect)
      {
          // update scale
        CurrentSelect.ToggleScale(false);
      }
      CurrentSelect = this;
      CurrentSelect.ToggleScale(true);
      
      com.puzzle.minigame.views.DressingView.instance.EquipInDressView(false,_dressingData.LinkData);
    }
  }

  private void ToggleScale(bool enlarge)
  {
    // DOTween scales to 1.3 or back to 1 over 0.1 seconds.
    if (enlarge)
      SkinNode.DOScale(new Vector3(1.3f,1.3f,1),0.1f);
    else
        SkinNode.DOScale(new Vector3(1f, 1f, 1), 0.1f);
  }

  public void UpdateItemByEquip()
  {
    var belongJrd = _dressingData.LinkData.itemJurisdiction;
    var isEquip = com.puzzle.minigame.model.MyUserData.Instance.IsEquipping(_dressingData.LinkData);

    string prefix;
    if (belongJrd == GameItem.ItemJurisdictionBelone.VIP)
    {
      prefix = "VIP/Get/";
    }
    else
    {
      prefix = "Normal/Get/unlock/";
    }
    // Missing children are skipped, so a card without these nodes is left unchanged.
    Transform textGo = SkinNode.Find(prefix + "Text");
    Transform equipGo = SkinNode.Find(prefix + "Equip");

    if (null != textGo)
      textGo.gameObject.SetActive(false == isEquip);
    if (null != equipGo)
      equipGo.gameObject.SetActive(isEquip);
  }

  private void UpdateItemByLock()
  {
    var jurisdiction = _dressingData.LinkData.itemJurisdiction;
    var unlock = _dressingData.unlock;
    
    // An item counts as unlocked when its own flag is set, or when the user is VIP and VIPFreeRole
    // is not -1.
    var unlocked =
      unlock || (com.puzzle.minigame.model.MyUserData.Instance.IsVip && ConfigSettings.Configs.instance.gameSetting.VIPFreeRole != -1);

    if (jurisdiction == GameItem.ItemJurisdictionBelone.VIP)
    {
      Text txt = SkinNode.Find("VIP/Get/Text").GetComponent<Text>();
      txt.text = unlocked ? "PUT ON" : "GET";
    }
    else
    {
      SkinNode.Find("Normal/Get/locked").gameObject.SetActive(!unlocked);
      SkinNode.Find("Normal/Get/unlock").gameObject.SetActive(unlocked);
      Text txtCost = SkinNode.Find("Normal/Get/locked/Text").GetComponent<Text>();
      txtCost.text = _dressingData.ItemCost.ToString();
    }
  }

  private void UpdateBtnStyle()
  {
    var jurisdiction = _dressingData.LinkData.itemJurisdiction;
    if (jurisdiction == GameItem.ItemJurisdictionBelone.VIP)
    {
      SkinNode.Find("Normal").gameObject.SetActive(false);
      SkinNode.Find("VIP").gameObject.SetActive(true);
    }
    else
    {
      SkinNode.Find("Normal").gameObject.SetActive(true);
      SkinNode.Find("VIP").gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Called again whenever a node is recycled for another item. It redraws style, lock and equip
  /// state, then clears old listeners so the returned button can be given new ones.
  /// </summary>
  public Button InitBtn(DressingData dressing)
  {
    _dressingData = dressing;
    UpdateBtnStyle();
    UpdateItemByLock();
    UpdateItemByEquip();

    var unlock = _dressingData.unlock;
    var belongJrd = dressing.LinkData.itemJurisdiction;

    // Records whether the item was unlocked at bind time, so FreezeBtn acts at most once per
    // binding.
    _unlockAndActiveBtn = unlock;

    string prefix = belongJrd == GameItem.ItemJurisdictionBelone.VIP ? "VIP" : "Normal";

    Transform button = SkinNode.Find(prefix + "/Get");
    _button = null != button ? button.GetComponent<Button>() : null;
    if (null != _button)
    {
      _button.onClick.RemoveAllListeners();
    }

    switch (belongJrd)
    {
      case ItemJurisdictionBelone.VIP:
        break;

      case ItemJurisdictionBelone.Simple:
        _normalItemTopicText.text = unlock ? LocalizationManager.Localize("Dressing.SpinGot") : LocalizationManager.Localize("Dressing.Spin");
        _countDownText.text = string.Empty;
        if (unlock && null != _countDownText)
        {
          // Refreshes immediately rather than waiting for the next repeating tick.
          UpdateCountDown();
        }
        break;

      case ItemJurisdictionBelone.LevelAchieve:
        // A locked level item shows its required level, and an unlocked one shows nothing.
        _normalItemTopicText.text = unlock ? string.Empty : LocalizationManager.Localize("Chapter.Level") + dressing.LinkData.unLockLevel;
        break;
    }

    Image skinEntity = SkinNode.Find(prefix + "/Item").GetComponent<Image>();
    skinEntity.sprite = _dressingData.ItemIcon;
    skinEntity.color  = Color.white;
    // Resizes the image to the sprite's own pixel size.
    skinEntity.SetNativeSize();

    return _button;
  }

  /// <summary>
  /// Runs every second after a first call at 0.1 seconds. For 3725 seconds left, waitSecondTime is
  /// 62, giving hour 1, minute 2, second 5, shown as "01:02:05".
  /// </summary>
  private void UpdateCountDown()
  {
    var state = _dressingData.LinkData;
    // -1 marks an item with no expiry; a recycled node drops the previous item's time.
    if (state.state.countDown == -1)
    {
      _countDownText.text = string.Empty;
      return;
    }

    int   diffTime = Utils.GetNowTimeStamp() - state.state.getTime;
    int   countDown = state.state.countDown - diffTime;

    if (countDown > 0)
    {
      int   waitSecondTime = countDown / 60;
      int   hour         = Mathf.Max(0, waitSecondTime / 60);
      int   minute       = waitSecondTime % 60;
      int   second = (countDown % 60) % 60;
      string text = string.Empty;
      text = ( hour < 10 ? "0" + hour : hour.ToString() ) + ":" +
             ( minute < 10 ? "0" + minute : minute.ToString() ) + ":" +
             ( second < 10 ? "0" + second : second.ToString() );
      _countDownText.text = text;
    }
    else
    {
      _countDownText.text = string.Empty;
    }

    // Under 900 seconds the text turns red. This includes expired items, whose text is empty.
    if (countDown < 900)
    {
      _countDownText.color = Color.red;
    }
    else
    {
      _countDownText.color = Color.black;
    }

    if (countDown <= 0)
    {
      FreezeBtn();
    }
  }

  /// <summary>
  /// On the first expiry after an unlocked binding, it removes the button's listeners, redraws the
  /// lock state, and asks the user data and DressingView to refresh.
  /// </summary>
  void FreezeBtn()
  {
    if (false == _unlockAndActiveBtn)
      return;
    _unlockAndActiveBtn = false;
    if (null != _button)
    {
      _button.onClick.RemoveAllListeners();
    }
    UpdateItemByLock();
    com.puzzle.minigame.model.MyUserData.Instance.CheckItemsVisible();
    com.puzzle.minigame.views.DressingView.instance.RefreshView(true);
  }
}
