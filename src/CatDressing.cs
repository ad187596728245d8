/*
 * Loads the cat, hat and glasses DragonBones skeleton and texture data, builds a Cat armature and
 * plays its animation, then swaps the hat slot display on a left mouse press and the glasses slot
 * display on a right press. Wear uses the armature built in Start, so it needs Start to have run
 * first.
 */
using DragonBones;
using UnityEngine;

public class CatDressing : MonoBehaviour
{
    private UnityArmatureComponent _armatureComp;
    // Start is called before the first frame update
    private void Start()
    { 
        UnityFactory.factory.LoadDragonBonesData("Cat_ske");
        UnityFactory.factory.LoadTextureAtlasData("Cat_tex");
        UnityFactory.factory.LoadDragonBonesData("Hats_ske");
        UnityFactory.factory.LoadTextureAtlasData("Hats_tex");
        UnityFactory.factory.LoadDragonBonesData("Glass_ske");
        UnityFactory.factory.LoadTextureAtlasData("Glass_tex");
        _armatureComp = UnityFactory.factory.BuildArmatureComponent("Cat");
        _armatureComp.animation.Play();
    }

    public void Wear(string slot, string skinName)
    {
        // Index 0 is set before the replace so that the new display goes into the slot's first
        // display entry.
        _armatureComp.armature.GetSlot(slot).displayIndex = 0;
        UnityFactory.factory.ReplaceSlotDisplay(null, "Armature", slot, skinName, _armatureComp.armature.GetSlot(slot));
    }
    
    // Update is called once per frame
    public void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            Wear("skin-hat", "role_skin07_hat");
        }
        
        if(Input.GetMouseButtonDown(1))
        {
            Wear("skin-glasses", "role_skin14_glasses");
        }
    }
}
