/*
 * Shows a "Loading" label with cycling dots until LevelEditorManager.instance reports IsReady,
 * then deactivates itself. Start runs two coroutines. One rewrites the text every 0.3 seconds
 * without end. The other polls each frame for readiness and then calls Hide, which stops both.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.puzzle.minigame.bases;
using DG.Tweening;
public class LevelEditorLoading : MonoBehaviour
{
    [SerializeField]
    private Text _loadingText;
    private void Awake()
    {
        if (null != _loadingText)
        {
            // With no Text assigned, both this and the animation are skipped, but AutoHide still
            // runs.
            _loadingText.text = "Loading";
        }
    }

    void Start()
    {
        StartCoroutine(Loading());
        StartCoroutine(AutoHide());
    }
    IEnumerator Loading()
    {
        if (null != _loadingText)
        {
            int progress = 0;
            while (true)
            {
                yield return new WaitForSeconds(0.3f);
                // Appends progress % 3 copies of the character, so the count cycles 0, 1, 2.
                _loadingText.text = "Loading" + new string((char)46, progress++ % 3);
            }
        }
    }
    IEnumerator AutoHide()
    {
        yield return new WaitUntil(() =>
        {
            return null != LevelEditorManager.instance && LevelEditorManager.instance.IsReady;
        });
        Hide();
    }

    private void Hide()
    {
        gameObject.SetActive(false);
        // This also stops the endless Loading loop.
        StopAllCoroutines();
    }
}
