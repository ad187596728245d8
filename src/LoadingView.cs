/*
 * Shows a loading screen with an animated "Now Loading" label and a progress label that other code
 * sets through the static instance. DestroyLoadingView stops the animation, enables the tween and
 * destroys the view after half a second. It also sets hasInit, so any LoadingView started after
 * that destroys itself in Start.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : MonoBehaviour
{
  static bool hasInit = false;
  public MyTweenControl myTween;
  private Text loadingText;
  private Text loadingProgressText;

  void Awake()
  {
    instance = this;
  }
  
  void Start()
  {
    if (hasInit)
    {
      DestroyImmediate(gameObject);
      return;
    }

    Transform imageUi = instance.gameObject.transform;
    loadingText = imageUi.Find("progressBar/LoadingText").GetComponent<Text>();
    loadingProgressText = imageUi.Find("progressBar/LoadingProgressText").GetComponent<Text>();
    StartCoroutine("ILoading");
  }

  IEnumerator ILoading()
  {
    int progress = 0;
    int pointNumber = 3;
    while (true)
    {
      progress++;
      StringBuilder info = new StringBuilder("Now Loading");
      // Appends progress % 3 + 1 dots, so the label cycles through 2, 3 and 1 dots, changing every
      // half second.
      for (int i = 0; i <= progress % pointNumber; ++i)
      {
        info.Append('.');
      }
      loadingText.text = info.ToString();
      yield return new WaitForSeconds(0.5f);
    }
  }

  public static void UpdateLoadingText(string info)
  {
    if (null != instance && null != instance.loadingProgressText)
    {
      instance.loadingProgressText.text = info;
    }
  }

  public static void DestroyLoadingView()
  {
    if (null == instance)
    {
      // Falls back to a scene search when the static reference is null, for example after
      // OnDestroy has cleared it.
      instance = FindObjectOfType<LoadingView>();
    }
    
    if (null != instance)
    {
      instance.StopCoroutine("ILoading");
      instance.myTween.enabled = true;
      hasInit = true;
      Destroy(instance.gameObject,0.5f);
    }
  }

  void OnDestroy()
  {
    instance = null;
  }

  public static LoadingView instance;
}
