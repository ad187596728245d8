/*
 * Turns the object about its z axis at rotatespeed degrees per second on every physics step. Start
 * first resets its rotation and moves it to layer -3. A tenth of a second later it makes every
 * child Rigidbody2D kinematic, so physics no longer pushes the turning parts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Gear : LinkTarget
{
    public float rotatespeed = 10f;
    private bool checkGear = true;

    /// <summary>
    /// Left empty, so a slice result on a gear triggers no handling here.
    /// </summary>
    protected override void OnSliceResult(Slice2D slice)
    {
    }
    
    protected override void Start()
    {
        base.Start();
        StartCoroutine(IStart());
        Utils.DelayCall(() => {
            foreach(var rig2d in GetComponentsInChildren<Rigidbody2D>())
            {
                rig2d.bodyType = RigidbodyType2D.Kinematic;
            }
            
        },0.1f);
    }

    IEnumerator IStart()
    {
        transform.rotation = Quaternion.identity;
        SetLayer(gameObject, -3);
        yield return new WaitForSeconds(0.1f);

        if (!checkGear)
            Destroy(this);
    }

    private void FixedUpdate()
    {
        RotateTogether();
    }

    private void RotateTogether()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the turn per second stays
        // rotatespeed whatever the step size.
        transform.Rotate(Vector3.forward * rotatespeed * Time.deltaTime);
    }

    private void Stop(Transform t)
    {
        DOTween.Kill(t);
    }

    public static bool forward = true;
}
