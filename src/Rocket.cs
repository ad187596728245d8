/*
 * A rocket that, once clicked, travels along its own up direction at Rocket_Speed. It destroys
 * itself when it is more than one sprite width or height past the camera's view. Awake measures
 * the view edges and sprite size once, so later camera movement is not followed.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{

    public float Rocket_Speed;
    public float Rocket_Mass;

    private bool fire_switch = false;
    private Rigidbody2D rocket_rigibody;

    //屏幕四边界、场景宽高、火箭宽高
    private float leftBorder, rightBorder, topBorder, downBorder;
    private float scence_width, scence_height;
    private float rocket_width, rocket_height;

    void Awake()
    {
        Propulsion_Function();
        Out_Scene();
    }

    void FixedUpdate()
    {
        if(fire_switch)
        {
            transform.Translate(transform.up * Time.deltaTime * Rocket_Speed, Space.World);
        }
        Out_Scene();
    }

    void OnMouseDown()
    {
        fire_switch = true;
    }

    //---------------------------------------函数定义---------------------------------------
    //火箭推进函数
    private void Propulsion_Function()
    {
        //火箭挂载刚体
        if(gameObject.GetComponent<Rigidbody2D>() != null)
        {
            // The mass is applied only when a Rigidbody2D is attached; motion itself comes from
            // Translate, not forces.
            rocket_rigibody = gameObject.GetComponent<Rigidbody2D>();
            rocket_rigibody.mass = Rocket_Mass;
        }

        //场景详细信息
        Vector3 _topRightCorner = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Mathf.Abs(-Camera.main.transform.position.z)));
        // The left edge mirrors the right one about the camera x. With the camera at x 0 and the
        // corner at x 5, the left border is -5.
        leftBorder = Camera.main.transform.position.x - (_topRightCorner.x - Camera.main.transform.position.x);
        rightBorder = _topRightCorner.x;
        topBorder = _topRightCorner.y;
        downBorder = Camera.main.transform.position.y - (_topRightCorner.y - Camera.main.transform.position.y);

        scence_width = rightBorder - leftBorder;
        scence_height = topBorder - downBorder;

        rocket_width = this.gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
        rocket_height = this.gameObject.GetComponent<SpriteRenderer>().bounds.size.y;
    }

    //出场景函数
    private void Out_Scene()
    {
        // A margin of one sprite size lets the rocket leave the screen fully before it is removed.
        // The same check in Awake removes a rocket that starts outside the view.
        if(transform.position.x > rightBorder + rocket_width || transform.position.x < leftBorder - rocket_width ||
            transform.position.y > topBorder + rocket_height || transform.position.y < downBorder - rocket_height)
        {
            if (this.gameObject != null)
            {
                GameObject.Destroy(this.gameObject);
            }
        }
    }

    void OnWillRenderObject()
    {
    }
}
