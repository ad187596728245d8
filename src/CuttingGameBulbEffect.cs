using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CuttingGameBulbEffect : MonoBehaviour
{
    /// <summary>
    /// Moves and grows the bulb, then drains its fill over 5 seconds and calls BulbBack when it is
    /// empty. Each call's click listener replaces the one before.
    /// </summary>
    public void BulbStart(System.Action onClick)
    {
        Transform trans = this.transform;
        // Stops earlier tweens so a restart does not fight a running move or scale.
        trans.DOKill();
        var s = DOTween.Sequence();
        s.Append(trans.DOLocalMove(new Vector3(10,-390.5f), 1));
        s.Join(trans.DOScale(new Vector3(1.5f,1.5f,1.5f), 1f));
       var s2= s.Append(trans.Find("bulb_yellow").GetComponent<Image>().DOFillAmount(0, 5).OnComplete(BulbBack));
       trans.GetComponent<Button>().onClick.RemoveAllListeners();
       trans.GetComponent<Button>().onClick.AddListener(() =>
       {
           s.Kill();
           s2.Kill();
           onClick?.Invoke();
       });
    }

    /// <summary>
    /// Sends the bulb back to its corner and shrinks it to zero. The drained fill is refilled for
    /// the next start.
    /// </summary>
    private void BulbBack()
    {
        var trans = this.transform;
        var childImage = trans.Find("bulb_yellow");
        if (null == childImage)
        {
            return;
        }
        trans.DOLocalMove(new Vector3(230,515), 1);
        trans.transform.DOScale(Vector3.zero,1);
        Image fillImage = childImage.GetComponent<Image>();
        if (null != fillImage)
        {
            if (fillImage.fillAmount < 1f)
            {
                fillImage.fillAmount = 1f;
            }
        }
    }

    /// <summary>
    /// Removes the popup children and plays the pop on unscaled time, so it still runs while the
    /// game is paused.
    /// </summary>
    public void BulbPop()
    {
        Transform popPanel = transform.Find("pop_panel");
        if (null != popPanel)
        {
            Object.Destroy(popPanel.gameObject);
        }
        Transform popContent = transform.Find("pop_content");
        if (null != popContent)
        {
            Object.Destroy(popContent.gameObject);
        }
        var bulb = this.transform;
        bulb.transform.Find("bulb_yellow").GetComponent<Image>().fillAmount = 1;
        bulb.DOLocalMove(new Vector3(5, 5), .01f).SetUpdate(true);
        bulb.transform.DOScale(new Vector3(2, 2, 2), .3f).SetUpdate(true).OnComplete(
            () =>
            {
                bulb.transform.DOScale(new Vector3(0, 0, 0), .3f).SetDelay(.5f).SetUpdate(true);
            });
    }
}
