/*
 * Mirrors a RedPoint's Visible flag onto a set of objects. Each instance joins the shared
 * RedPoints list from ScriptObjectTools while alive and updates itself once on Start.
 * ForceUpdateOnce re-applies the flag for every registered instance.
 */
using System.Collections.Generic;
using com.puzzle.minigame.bases;
using UnityEngine;

public class RedPointTools : MonoBehaviour
{

    public RedPoint LinkData;

    public GameObject[] ToggleVisibleWhenNotify;

    // Use this for initialization
    void Awake()
    {
        var sotColletion = CSharpSingletion<ScriptObjectTools>.Instance.Get<ObjectList>("RedPoints");
        sotColletion.Objects.Add(this);
    }

    void OnDestroy()
    {
        var sotColletion = CSharpSingletion<ScriptObjectTools>.Instance.Get<ObjectList>("RedPoints");
        sotColletion.Objects.Remove(this);
    }

    void Start()
    {
        UpdateOnce();
    }

    public static void ForceUpdateOnce()
    {
        var sotColletion = CSharpSingletion<ScriptObjectTools>.Instance.Get<ObjectList>("RedPoints");
        if (null == sotColletion)
        {
            return;
        }
        foreach (var item in sotColletion.Objects)
        {
            // Entries in the list that are not RedPointTools are skipped.
            var point = item as RedPointTools;
            if (null != point)
            {
                point.UpdateOnce();
            }
        }
    }

    public void UpdateOnce()
    {
        // Without LinkData, the objects keep their current active state.
        if (null == LinkData)
        {
            return;
        }
        var visible = LinkData.Visible;
        foreach (var item in ToggleVisibleWhenNotify)
        {
            item.gameObject.SetActive(visible);
        }
    }
}
