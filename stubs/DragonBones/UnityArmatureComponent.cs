// Stand-in for DragonBones' Unity runtime (UnityArmatureComponent, Armature, Animation, AnimationState, Slot): armatures hold animation and display names and draw nothing.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    /// <summary>The clock an IAnimatable belongs to; the stand-in's frame loop does the timing.</summary>
    public class WorldClock
    {
    }

    public class Slot
    {
        public string name { get; internal set; }
        public Armature armature { get; internal set; }
        public int displayIndex { get; set; }
        /// <summary>The slot's displays, by name.</summary>
        public List<object> displayList { get; } = new List<object>();
    }

    public class UnitySlot : Slot
    {
    }

    public class Armature
    {
        private readonly List<Slot> slots = new List<Slot>();

        internal Armature(string name, UnityArmatureComponent owner)
        {
            this.name = name;
            this.owner = owner;
            animation = new Animation(this);
        }

        internal UnityArmatureComponent owner;

        public string name { get; private set; }
        public Animation animation { get; private set; }

        /// <summary>The slot of that name; a new one if none yet (no armature data is read).</summary>
        public Slot GetSlot(string name)
        {
            foreach (Slot slot in slots)
            {
                if (slot.name == name) return slot;
            }
            UnitySlot created = new UnitySlot { name = name, armature = this };
            slots.Add(created);
            return created;
        }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
    }

    public class Animation
    {
        private readonly Armature armature;

        internal Animation(Armature armature)
        {
            this.armature = armature;
        }

        public AnimationState lastAnimationState { get; private set; }

        public string lastAnimationName
        {
            get { return lastAnimationState == null ? null : lastAnimationState.name; }
        }

        /// <summary>
        /// Plays the animation (without a name: the last one, else the component's animationName).
        /// </summary>
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                animationName = lastAnimationName ?? (armature.owner == null ? null : armature.owner.animationName) ?? "";
            }
            lastAnimationState = new AnimationState { name = animationName };
            return lastAnimationState;
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        public string armatureName;
        public string animationName;

        [System.NonSerialized] private Armature _armature;

        /// <summary>The armature; made on first use (named armatureName, else the object's name) so it is never null.</summary>
        public Armature armature
        {
            get
            {
                if (_armature == null || _armature.owner != this)
                {
                    _armature = new Armature(string.IsNullOrEmpty(armatureName) ? name : armatureName, this);
                }
                return _armature;
            }
        }

        public Animation animation
        {
            get { return armature.animation; }
        }
    }
}
