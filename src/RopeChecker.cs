/*
 * Keeps this object on its linked target's position every frame; Init snaps it there and, if the
 * target body is static, makes it dynamic and clears reCheck. When the target is gone, Update
 * calls the inherited Check and, if that still finds no target, destroys this object at once;
 * slice results are ignored.
 */
using UnityEngine;

public class RopeChecker : LinkTarget
{
    public void Init(Transform target)
    {
        transform.position = target.position;
        linkTarget = target;
        freezMain = false;

        if (target.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Static)
        {
            target.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            reCheck = false;
        }

    }

    //update
    void Update()
    {

        if (null == linkTarget)
        {
            Check();

            if (null == linkTarget)
            {
                DestroyImmediate(gameObject);
                return;
            }
        }
        transform.position = linkTarget.transform.position;
    }

    protected override void OnSliceResult(Slice2D slice)
    {
    }

}
