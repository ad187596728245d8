/*
 * Moves an item from its start position to a configured target and back with DOTween. It uses the
 * Rigidbody2D when one exists, made kinematic with no gravity or rotation, and the Transform
 * otherwise. Init must be called to start the movement. For rigidbody movers, FixedUpdate measures
 * the body's own velocity each physics step, and OnCollisionStay2D gives that vertical speed to
 * game items resting on it.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 巡逻组件
/// </summary>
public class Patrol : MonoBehaviour
{

    // variables
    private ChapterConfig.GameItemConfig.ItemInfoConfig _itemInfo;
    private Rigidbody2D _r2D;
    private Vector2 _lastPosition;
    private Vector2 _velocity;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(ChapterConfig.GameItemConfig.ItemInfoConfig itemInfo)
    {
        _itemInfo = itemInfo;
        _r2D = gameObject.GetComponent<Rigidbody2D>();
        if (null == _r2D)
        {
            MoveDefault();
            return;
        }
        MoveByRigidBody2D();
    }

    private void Start()
    {
        // _r2D is set only by Init, so the start position is recorded only if Init has already
        // run.
        if (null == _r2D)
            return;
        _lastPosition = _r2D.position;
    }

    private void FixedUpdate()
    {
        if (null == _r2D)
            return;
        // The last fixed step's displacement over the step: a per-second velocity.
        _velocity = (_r2D.position - _lastPosition) / Time.fixedDeltaTime;
        _lastPosition = _r2D.position;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.GetComponent<IGameItem>())
        {

        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        //only for same object patrol route
        if (!collision.gameObject.GetComponent<IGameItem>())
        {
            return;
        }

        bool bottom = false;
        foreach (ContactPoint2D cp in collision.contacts)
        {
            // Only a contact whose normal equals (0,-1), within Unity's Vector2 equality
            // tolerance, counts; the first match ends the search. No contacts leaves bottom false.
            bottom = cp.normal == new Vector2(0, -1);
            if (bottom)
            {
                break;
            }
        }
        if (!bottom)
        {
            return;
        }
        // Used without a null check, so a game item riding the platform is expected to have a
        // Rigidbody2D.
        Rigidbody2D rigidbody = collision.gameObject.GetComponent<Rigidbody2D>();
        Vector2 riderVelocity = rigidbody.velocity;
        // The rider is given the platform's vertical velocity, so it follows the platform up and
        // down.
        riderVelocity.y = _velocity.y;
        rigidbody.velocity = riderVelocity;

    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if(collision.gameObject.GetComponent<IGameItem>())
        {
        }
    }

    void MoveByRigidBody2D()
    {
        _r2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        _r2D.gravityScale = 0f;
        _r2D.bodyType = RigidbodyType2D.Kinematic;
        // Lets this kinematic body report contacts with other kinematic and static bodies, which
        // the stay callback needs.
        _r2D.useFullKinematicContacts = true;
        // Captured before any tween runs, so the return leg goes back to the true start.
        Vector2 originalPosition = _r2D.position;
        Vector2 targetPosition = new Vector2(_itemInfo.PatrolToX, _itemInfo.PatrolToY);
        Tweener t1 = null;
        Tweener t2 = null;
        // Each leg lasts PatrolCompleteTime after its own PatrolDelay. With delay 1 and time 2,
        // one round trip takes 6 seconds; PatrolLoop repeats it without end, otherwise it runs
        // once.
        t1 = _r2D.DOMove(targetPosition, _itemInfo.PatrolCompleteTime).SetEase(Ease.Linear).SetDelay(_itemInfo.PatrolDelay);
        t2 = _r2D.DOMove(originalPosition, _itemInfo.PatrolCompleteTime).SetEase(Ease.Linear).SetDelay(_itemInfo.PatrolDelay);

        Sequence sq = DOTween.Sequence();
        sq.Append(t1);
        sq.Append(t2);
        sq.SetLoops(_itemInfo.PatrolLoop ? -1 : 1);
    }

    void MoveDefault()
    {
        Tweener t1 = null;
        Tweener t2 = null;
        t1 = transform.DOMove(new Vector3(_itemInfo.PatrolToX, _itemInfo.PatrolToY), _itemInfo.PatrolCompleteTime).SetEase(Ease.Linear).SetDelay(_itemInfo.PatrolDelay);
        // The return target is read when the tween is built, which is the position before moving.
        t2 = transform.DOMove(gameObject.transform.position, _itemInfo.PatrolCompleteTime).SetEase(Ease.Linear).SetDelay(_itemInfo.PatrolDelay);

        Sequence sq = DOTween.Sequence();
        sq.Append(t1);
        sq.Append(t2);
        sq.SetLoops(_itemInfo.PatrolLoop ? -1 : 1);
    }
}
