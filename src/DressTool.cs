using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using GameItem;
using Spine;
using Spine.Unity;
using Spine.Unity.AttachmentTools;
using UnityEngine;

/// <summary>
/// Puts dress items (hats and glasses) on a Spine skeleton and takes them off. Each dress type has
/// its own slot; the item's sprite, loaded from the Spine skin images, replaces what the slot
/// shows.
/// </summary>
public static class DressTool
{
    /// <summary>
    /// The hat and glasses slots of the cat skeletons; the placeholder attachment in each is named
    /// like its slot.
    /// </summary>
    public static SlotInfo GetSlotInfo(E_dressType type)
    {
        switch (type)
        {
            case E_dressType.hat:
                return new SlotInfo("role_skin_hat", "role_skin_hat");
            default:
                return new SlotInfo("role_skin_glasses", "role_skin_glasses");
        }
    }

    /// <summary>
    /// Shows the item in the slot of its dress type, replacing what was worn there.
    /// </summary>
    public static void DressIn<T>(T skeletonComponent, DressItem item) where T : Component, ISkeletonComponent
    {
        if (null == skeletonComponent || null == item)
        {
            return;
        }
        Sprite sprite = MonoSingleton<PoolManager>.instance.LoadSkin<Sprite>(item.path, E_imgPathType.spineSkin);
        if (null == sprite)
        {
            Debug.LogError("[DressTool] no skin image for " + item.path);
            return;
        }
        ChangeSkinAttachment(skeletonComponent, sprite, GetSlotInfo(item.type));
    }

    /// <summary>
    /// Empties the slot of that dress type.
    /// </summary>
    public static void GetOff<T>(T skeletonComponent, E_dressType type) where T : Component, ISkeletonComponent
    {
        if (null == skeletonComponent)
        {
            return;
        }
        Slot slot = skeletonComponent.Skeleton.FindSlot(GetSlotInfo(type).slotName);
        if (null != slot)
        {
            slot.Attachment = null;
        }
    }

    /// <summary>
    /// Makes the slot show the sprite. The sprite takes the place and size of the slot's named
    /// attachment; a skeleton without that attachment gets a plain region made from the sprite.
    /// </summary>
    public static void ChangeSkinAttachment<T>(T skeletonComponent, Sprite sprite, SlotInfo info) where T : Component, ISkeletonComponent
    {
        Skeleton skeleton = skeletonComponent.Skeleton;
        Slot slot = skeleton.FindSlot(info.slotName);
        if (null == slot)
        {
            Debug.LogError("[DressTool] no slot " + info.slotName);
            return;
        }
        Renderer renderer = skeletonComponent.GetComponent<Renderer>();
        Material material = null != renderer ? renderer.sharedMaterial : null;

        Attachment template = skeleton.GetAttachment(info.slotName, info.attachmentName);
        if (null != template)
        {
            slot.Attachment = template.GetRemappedClone(sprite, material);
        }
        else
        {
            slot.Attachment = sprite.ToRegionAttachment(material);
        }
    }
}
