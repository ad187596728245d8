// Stand-in for the Spine runtime's Skeleton, SkeletonData, Slot and Skin: no skeleton files are read, so slots, skins and animations come into being by name when first asked for, and slots hold the attachments put in them.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        private readonly List<SlotData> slots = new List<SlotData>();
        private readonly List<Skin> skins = new List<Skin>();
        private readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        public SkeletonData()
        {
            DefaultSkin = new Skin("default");
            skins.Add(DefaultSkin);
        }

        public string Name { get; set; }
        public Skin DefaultSkin { get; set; }
        internal List<SlotData> Slots { get { return slots; } }

        /// <summary>The slot of that name; a new one (showing the attachment named like it) if none yet.</summary>
        public SlotData FindSlot(string slotName)
        {
            foreach (SlotData slot in slots)
            {
                if (slot.Name == slotName) return slot;
            }
            SlotData created = new SlotData(slots.Count, slotName);
            created.AttachmentName = slotName;
            slots.Add(created);
            return created;
        }

        public Skin FindSkin(string skinName)
        {
            foreach (Skin skin in skins)
            {
                if (skin.Name == skinName) return skin;
            }
            Skin created = new Skin(skinName);
            skins.Add(created);
            return created;
        }

        /// <summary>The animation of that name, one second long.</summary>
        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) return null;
            Animation animation;
            if (!animations.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, Animation.DefaultDuration);
                animations.Add(animationName, animation);
            }
            return animation;
        }
    }

    public class SlotData
    {
        public SlotData(int index, string name)
        {
            Index = index;
            Name = name;
        }

        public int Index { get; private set; }
        public string Name { get; private set; }
        /// <summary>The attachment shown in the setup pose.</summary>
        public string AttachmentName { get; set; }
    }

    public class Slot
    {
        internal Slot(SlotData data)
        {
            Data = data;
        }

        public SlotData Data { get; private set; }
        public Attachment Attachment { get; set; }

        public override string ToString()
        {
            return Data.Name;
        }
    }

    public class Skin
    {
        private readonly Dictionary<(int, string), Attachment> attachments = new Dictionary<(int, string), Attachment>();

        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment attachment;
            attachments.TryGetValue((slotIndex, name), out attachment);
            return attachment;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class Skeleton
    {
        private readonly List<Slot> slots = new List<Slot>();

        /// <summary>The component that made this skeleton.</summary>
        internal object owner;

        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; private set; }
        public Skin Skin { get; set; }
        public float ScaleX { get; set; } = 1f;

        public Slot FindSlot(string slotName)
        {
            SlotData data = Data.FindSlot(slotName);
            while (slots.Count <= data.Index)
            {
                slots.Add(new Slot(Data.Slots[slots.Count]));
            }
            return slots[data.Index];
        }

        public int FindSlotIndex(string slotName)
        {
            return FindSlot(slotName).Data.Index;
        }

        public void SetSkin(string skinName)
        {
            SetSkin(Data.FindSkin(skinName));
        }

        /// <summary>
        /// Puts on the new skin: each slot takes the new skin's attachment under the name it shows now
        /// (or its setup name), where the new skin has one.
        /// </summary>
        public void SetSkin(Skin newSkin)
        {
            if (newSkin != null)
            {
                foreach (Slot slot in slots)
                {
                    string name = slot.Attachment != null ? slot.Attachment.Name : slot.Data.AttachmentName;
                    Attachment attachment = name == null ? null : newSkin.GetAttachment(slot.Data.Index, name);
                    if (attachment != null)
                    {
                        slot.Attachment = attachment;
                    }
                }
            }
            Skin = newSkin;
        }

        public void SetBonesToSetupPose()
        {
        }

        public Attachment GetAttachment(string slotName, string attachmentName)
        {
            return GetAttachment(FindSlotIndex(slotName), attachmentName);
        }

        /// <summary>From the current skin, else from the default skin; null if neither has it.</summary>
        public Attachment GetAttachment(int slotIndex, string attachmentName)
        {
            Attachment attachment = Skin == null ? null : Skin.GetAttachment(slotIndex, attachmentName);
            if (attachment == null && Data.DefaultSkin != null)
            {
                attachment = Data.DefaultSkin.GetAttachment(slotIndex, attachmentName);
            }
            return attachment;
        }
    }
}
