/*
 * Gold counter button: each instance opens the shop view when clicked and shows the player's gold.
 * Instances register in a static list in Awake and leave it in OnDestroy, so the static
 * UpdateTexts can refresh every counter after gold changes. UpdateAllActiveTexts finds counters
 * through a scene search instead, and GetInstanceInScene returns one active counter found in the
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.tools;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GoldBtn : MonoBehaviour
{
    [SerializeField] private Button goldBtn;
    [SerializeField] private Text _textComponent;

    public Text textCompoent
    {
        get
        {
            return _textComponent;
        }
    }

    /// <summary>
    /// Shared by all instances; the first Awake creates it.
    /// </summary>
    private static List<GoldBtn> totalBtn;

    void Awake()
    {
        if (null == totalBtn)
        {
            totalBtn = new List<GoldBtn>();
        }
        // Registration happens before the Button check, so an instance without a button still gets
        // text updates.
        totalBtn.Add(this);
        if (null == goldBtn)
        {
            goldBtn = GetComponent<Button>();
            if (null == goldBtn)
            {
                Debug.LogError("[GoldBtn]没有定义btn的实例");
                return;
            }
        }

        goldBtn.onClick.AddListener(() =>
        {
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.ShopView);
        });


        if (null == _textComponent)
        {
            _textComponent = GetComponentInChildren<Text>();
        }
    }

    private static UnityAction onClickAction;

    void OnDestroy()
    {
        totalBtn.Remove(this);
    }

    public static void UpdateTexts()
    {
        if (null == totalBtn || totalBtn.Count == 0)
        {
            return;
        }
        // Iterates a copy so destroyed entries can be removed from the list during the loop.
        var arrays = totalBtn.ToArray();
        foreach (var item in arrays)
        {
            // Unity's null check also catches destroyed components, which are dropped here.
            if (null == item || null == item.gameObject)
            {
                totalBtn.Remove(item);
                continue;
            }
            item.UpdateText();
        }
    }

    public static void UpdateAllActiveTexts()
    {
        // Only active objects are found, unlike the registered list.
        var arrays = FindObjectsOfType<GoldBtn>();
        foreach (var item in arrays)
        {
            item.UpdateText();
        }
    }
    
    private void UpdateText()
    {
        if (null == _textComponent)
        {
            return;
        }

        if (!CSVTools.IsReady)
        {
            // The counter stays blank until CSVTools reports ready.
            _textComponent.text = string.Empty;
            return;
        }
        _textComponent.text = Model<MyUserData>.Instance.Gold.ToString();
    }

    /// <summary>
    /// Copies the counter text as "-value", then fades it and moves it down 0.3 units over duration
    /// seconds, and destroys the copy.
    /// </summary>
    public void ShowGoldTextEffect(float value, int duration = 1)
    {
        var goldBtn = this;
        if (null == goldBtn) return;
        var str = "-" + value;
        var textComp = goldBtn.textCompoent;
        textComp = Instantiate(textComp);
        textComp.text = str;


        // The copy takes the counter's parent, scale and local position, so it starts exactly over
        // the counter.
        textComp.transform.SetParent(goldBtn.textCompoent.transform.parent);
        textComp.transform.localScale = goldBtn.textCompoent.transform.localScale;
        textComp.transform.localPosition = goldBtn.textCompoent.transform.localPosition;
        Vector2 pos = textComp.transform.position;
        textComp.color = Color.black;

        textComp.DOFade(0, duration);
        textComp.transform.DOMoveY(textComp.transform.position.y - 0.3f, duration).OnComplete(() =>
        {
            textComp.transform.position = pos;
            Destroy(textComp.gameObject);
        });
    }

    public static GoldBtn GetInstanceInScene()
    {
        return FindObjectOfType<GoldBtn>();
    }
}
