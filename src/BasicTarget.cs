/*
 * Base for goal objects that react when a Character touches them, by collision or trigger, through
 * the subclass's OnCollisionOnce. A subclass calls Victory, which runs at most once. It disables
 * the collider, waits for the screenshot, and plays the exit mask at the target's position. It
 * then opens either the victory view directly or the three-star notification, which opens the
 * victory view when closed.
 */
using System.Collections;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.CatActor;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.views;
using UnityEngine;

/// <summary>
/// 貓與蛋的場景間觸發的物件
/// </summary>
public abstract class BasicTarget : IGameItem
{
    private bool hasTriggerThis;

    protected bool isVictory { get; private set; }

    private IEnumerator OnVictory()
    {
        var mask = FindObjectOfType<CuttingGameMask>();
        var complete = false;
        mask.Play(transform.position, false, true, (() =>
        {
            complete = true;
        }));
        // The coroutine stays here until the mask effect's completion callback sets the flag.
        yield return new WaitUntil((() => complete));
        
        // If neither limit type is present, no view opens.
        if (Model<CuttingGameData>.Instance.CheckIfContainLimitsType(ChapterConfig.PlayerLimit.LimitLine))
        {
            OpenVictoryView();
        }
        else if(Model<CuttingGameData>.Instance.CheckIfContainLimitsType(ChapterConfig.PlayerLimit.NULL))
        {
            InsertGet3StarView();
        }
    }

    /// <summary>
    /// 開啟 三星休息區
    /// </summary>
    private void InsertGet3StarView()
    {
        var param = new NotificationOpenArgs(NotificationViewOpenType.Get3Star);
        param.OnClose += OpenVictoryView;
        CSharpSingletion<EventManager>.Instance.OpenNotify(param);
    }

    private void OpenVictoryView()
    {
        CSharpSingletion<EventManager>.Instance.OpenView(ViewType.VictoryView);
    }

    private IEnumerator SavePicFunction()
    {
        ToggleColliderEnable(false);
        // 截圖
        yield return MonoSingleton<CameraManager>.instance.SaveGameScreenShot();
        yield return OnVictory();
    }

    protected void Victory()
    {
        if (isVictory)
            return;

        isVictory = true;
        // The coroutine is started by name, so this string must match the coroutine method.
        StartCoroutine(nameof(SavePicFunction));
    }

    protected abstract void OnCollisionOnce(GameObject cat);

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        CheckOnceCollision(collision.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        CheckOnceCollision(collision.gameObject);
    }

    private void CheckOnceCollision(GameObject go)
    {
        var chara = go.gameObject.GetComponent<Character>();
        // Only objects with a Character component count, and anything else is ignored.
        if (!chara)
            return;
        OnCollisionOnce(go);
    }
}
