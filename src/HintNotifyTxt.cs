/*
 * Shows a chapter hint on this object's TextMesh. After CSVTools reports ready, it localizes the
 * key UserHint. followed by the current chapter index, for example UserHint.3 for index 3. SetTxt
 * can be called again to refresh the hint.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.SimpleLocalization;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.model;
using com.puzzle.minigame.tools;
using UnityEngine;

public class HintNotifyTxt : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoadData());
    }

    private IEnumerator LoadData()
    {
        yield return new WaitUntil(() => CSVTools.IsReady);
        SetTxt();
    }

    public void SetTxt()
    {
        var textComponent = GetComponent<TextMesh>();
        if (null == textComponent)
        {
            return;
        }
        var key = "UserHint." + Model<MyUserData>.Instance.UserNowChapterIndex;
        textComponent.text = LocalizationManager.Localize(key);
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
