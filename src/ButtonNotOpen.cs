/*
 * On Awake, gives this object's Image, if it has one, the pooled "Gray" material and turns off its
 * Button, so it looks grey and takes no clicks.
 */
using System;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ButtonNotOpen : MonoBehaviour
{
    public void Awake()
    {
        Image image = this.GetComponent<Image>();
        if (null != image)
        {
            Material gray = MonoSingleton<com.puzzle.minigame.manager.PoolManager>.instance.LoadMaterial("Gray");
            
            // A copy, so changes made to this image's material leave the pooled one untouched.
            image.material = new Material(gray);
            
        }
        this.GetComponent<Button>().enabled = false;
    }
}
