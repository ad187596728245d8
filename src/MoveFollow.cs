/*
 * Makes the main camera follow a target while keeping the camera view inside a background sprite
 * sized from a grid. Init finds a sprite named BackGround_Sprite and sets its size to 15 units per
 * cell. It then computes the camera view size from orthographicSize and screen aspect, and enables
 * the component. Each Update clamps the target position so the view stays inside the sprite bounds
 * and moves the camera there, but only on axes spanning more than one cell. ResetMap recentres the
 * camera, makes the sprite a square matching the view height, and disables following. Awake must
 * have cached Camera.main before Init or ResetMap run.
 */
using UnityEngine;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.CatActor;
using DG.Tweening;
public class MoveFollow : MonoBehaviour
{
    [SerializeField]
    private Transform _followTarget;//追踪的目标
    private Camera _camera;

    [SerializeField]
    private Vector2 _cameraRenderSize;//摄像机渲染大小

    [SerializeField]
    private SpriteRenderer _cameraRect;//参考盒子，用于显示摄像机渲染范围

    [SerializeField]
    private SpriteRenderer _rect;//参考盒子大小，用于确定摄像机的边界

    bool _camMoveFollowHorizontal;//水平方向跟随
    bool _camMoveFollowVertical;//竖直方向跟随
    /// <summary>
    /// At 0 or below the camera jumps straight to the target; above 0 it is the Lerp fraction
    /// applied each frame.
    /// </summary>
    float _moveFollowInterpolation;//跟随插值速度
    private void Awake()
    {
        _camera = Camera.main;
    }
    public void ResetMap()
    {
        if(null != _camera)
        {
            _camera.transform.position = new Vector3(0, 0, -10);
            // A GameObject named BackGround_Sprite must exist, or GetComponent is called on null.
            _rect = GameObject.Find("BackGround_Sprite").GetComponent<SpriteRenderer>();
            if(null != _rect)
            {
                // orthographicSize 5 gives a 10x10 square.
                var size = _camera.orthographicSize * 2;
                _rect.size = Vector2.one * size;
            }
        }
        // Disabling stops FollowUpdate until Init is called again.
        enabled = false;
    }
    public void Init(Vector2 rectSize)
    {
        // Follows the first Character found; when none exists, nothing changes.
        Character character = FindObjectOfType<Character>();
        if(null != character)
        {
            _followTarget = character.transform;
            Init(rectSize, character.transform);
        }
    }
    //rect 横竖至少为一格
    public void Init(Vector2 rectSize, Transform followTarget)
    {
        _followTarget = followTarget;
        // Sizes below one cell are raised to one. An axis follows only when it spans more cells,
        // so (1,3) follows vertically only.
        rectSize.x = Mathf.Max(1f, rectSize.x);
        rectSize.y = Mathf.Max(1f, rectSize.y);
        _camMoveFollowHorizontal = rectSize.x > 1f;
        _camMoveFollowVertical = rectSize.y > 1f;
        _rect = GameObject.Find("BackGround_Sprite").GetComponent<SpriteRenderer>();
        if (null != _rect)
        {
            // Each cell is 15 units, so (2,3) gives a 30x45 sprite.
            _rect.size = rectSize*15;
        }
        // This must run before the first Update, because Check clamps with _cameraRenderSize.
        InitCamBox();
        if (null != _cameraRect)
        {
            _cameraRect.size = _cameraRenderSize;
        }
        enabled = true;
    }

    bool IsVisible()
    {
        return null != _followTarget && null != _rect;
    }
    void InitCamBox()
    {
        // orthographicSize 5 on a 1920x1080 screen gives a view of about 17.78x10.
        var cameraHeight = _camera.orthographicSize;
        var screenAspect = ((float)Screen.width / (float)Screen.height);
        var cameraWidth = cameraHeight * screenAspect;
        _cameraRenderSize = new Vector2(){y=cameraHeight*2,x=cameraWidth*2};
    }
    Vector3 Check(Vector3 pos)
    {
        float halfWidth = _cameraRenderSize.x / 2;
        float halfHeight = _cameraRenderSize.y / 2;
        // Shrinking the bounds by half the view keeps the view edges inside. For example, bounds
        // of -15..15 with a half width of 8.89 allow x from -6.11 to 6.11.
        float minX =_rect.bounds.min.x + halfWidth;
        float minY = _rect.bounds.min.y + halfHeight;
        float maxX = _rect.bounds.max.x - halfWidth;
        float maxY= _rect.bounds.max.y - halfHeight;
        return new Vector3(Mathf.Clamp(pos.x, minX, maxX), Mathf.Clamp(pos.y, minY, maxY));
    }
    void FollowUpdate()
    {
        if(!IsVisible())
        {
            return;
        }
        var targetCamPos = _followTarget.position;
        targetCamPos = Check(targetCamPos);
        // The clamped vector has z 0, so this restores the camera depth used by ResetMap.
        targetCamPos.z = -10;
        // An axis that does not follow keeps the camera's current coordinate.
        targetCamPos = new Vector3(_camMoveFollowHorizontal ? targetCamPos.x : _camera.transform.position.x,
            _camMoveFollowVertical ? targetCamPos.y : _camera.transform.position.y,
            targetCamPos.z);
        if (_moveFollowInterpolation > 0)
        {
            _camera.transform.position = Vector3.Lerp(_camera.transform.position, targetCamPos, _moveFollowInterpolation);
        }
        else
        {
            _camera.transform.position = targetCamPos;
        }
    }
    private void Update()
    {
        FollowUpdate();
    }
}
