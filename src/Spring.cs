/*
 * Animates a spring from two objects, spring_meddle and spring_top, that Awake finds under this
 * object's parent. Contact with a body carrying VanishGameGoods plays 0.2-second DOTween punch
 * tweens that squash the middle and push both parts down. When that body leaves, Reset tweens them
 * back to unit scale, zero local position and top_originPos.
 */
using UnityEngine;
using DG.Tweening;

public class Spring : MonoBehaviour
{
    private GameObject spring_meddle;
    private GameObject spring_top;
    private float duration = 0.2f;
    /// <summary>
    /// Rest local position of spring_top that Reset returns it to.
    /// </summary>
    private Vector3 top_originPos = new Vector3(0, 0.472f);
    // Use this for initialization
    void Awake()
    {
        spring_meddle = transform.parent.gameObject.transform.Find("spring_meddle").gameObject;
        spring_top = transform.parent.gameObject.transform.Find("spring_top").gameObject;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.transform.gameObject.GetComponent<VanishGameGoods>())
        {
            spring_meddle.transform.DOPunchScale(new Vector3(-0.1f,-0.7f), duration, 10, 1);
            spring_top.transform.DOPunchPosition(new Vector3(0, -0.3f),duration,10,1);
            spring_meddle.transform.DOPunchPosition(new Vector3(0,-0.3f), duration, 10, 1);
        }
    }


    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.transform.gameObject.GetComponent<VanishGameGoods>())
        {
            Reset();
        }
    }

    private void Reset()
    {
        spring_meddle.transform.DOScale(Vector3.one,duration);
        spring_meddle.transform.DOLocalMove(Vector3.zero, duration);
        spring_top.transform.DOLocalMove(top_originPos,duration);
    }



}
