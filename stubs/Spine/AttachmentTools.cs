// Stand-in for spine-unity's AttachmentTools (attachments from Unity Sprites, remapped clones): no texture work, the new attachments just hold the Sprite.
using UnityEngine;

namespace Spine.Unity.AttachmentTools
{
    public static class AttachmentCloneExtensions
    {
        /// <summary>A copy of the attachment, same name and kind, that shows the sprite.</summary>
        public static Attachment GetRemappedClone(this Attachment o, Sprite sprite, Material sourceMaterial,
            bool premultiplyAlpha = true, bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false)
        {
            string path = sprite == null ? null : sprite.name;
            MeshAttachment mesh = o as MeshAttachment;
            if (mesh != null)
            {
                return new MeshAttachment(mesh.Name) { Path = path, RendererObject = sprite };
            }
            return new RegionAttachment(o.Name) { Path = path, RendererObject = sprite };
        }
    }

    public static class AtlasUtilities
    {
        /// <summary>A region attachment named after the sprite that shows it.</summary>
        public static RegionAttachment ToRegionAttachment(this Sprite sprite, Material material, float rotation = 0f)
        {
            return new RegionAttachment(sprite.name) { Path = sprite.name, RendererObject = sprite };
        }
    }
}
