// Stand-in for DragonBones' Unity runtime (UnityArmatureComponent, Armature, Animation, AnimationState, Slot, EventObject): armatures hold animation and display names, draw nothing, and an animation played a set number of times raises COMPLETE one second later on the stand-in engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    /// <summary>The clock an IAnimatable belongs to; the stand-in's frame loop does the timing.</summary>
    public class WorldClock
    {
    }

    public class EventObject
    {
        public const string COMPLETE = "complete";

        public string type;
        public Armature armature;
        public AnimationState animationState;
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
        internal readonly Dictionary<string, ListenerDelegate<EventObject>> listeners = new Dictionary<string, ListenerDelegate<EventObject>>();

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
        internal Animation animation;

        public string name { get; internal set; }
        /// <summary>0 loops forever.</summary>
        public int playTimes { get; internal set; }
        public float currentTime { get; internal set; }
    }

    public class Animation
    {
        private readonly Armature armature;

        internal Animation(Armature armature)
        {
            this.armature = armature;
        }

        public float timeScale = 1f;

        public AnimationState lastAnimationState { get; private set; }

        public string lastAnimationName
        {
            get { return lastAnimationState == null ? null : lastAnimationState.name; }
        }

        /// <summary>
        /// Plays the animation (without a name: the last one, else the component's animationName); unless
        /// playTimes is 0 (loop forever) it completes one second later.
        /// </summary>
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                animationName = lastAnimationName ?? (armature.owner == null ? null : armature.owner.animationName) ?? "";
            }
            AnimationState state = new AnimationState { animation = this, name = animationName, playTimes = playTimes };
            lastAnimationState = state;
            if (playTimes != 0)
            {
                DragonBonesTicker.Add(state);
            }
            return state;
        }

        internal Armature Armature
        {
            get { return armature; }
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

        private Dictionary<string, ListenerDelegate<EventObject>> Listeners
        {
            get { return armature.listeners; }
        }

        public void DispatchDBEvent(string type, EventObject eventObject)
        {
            ListenerDelegate<EventObject> current;
            if (Listeners.TryGetValue(type, out current) && current != null)
            {
                current(type, eventObject);
            }
        }
    }

    /// <summary>
    /// Counts down the animations that will complete, once a frame while their component is active.
    /// </summary>
    internal static class DragonBonesTicker
    {
        private const float Duration = 1f;
        private static readonly List<AnimationState> pending = new List<AnimationState>();

        static DragonBonesTicker()
        {
            Engine.Tick += Tick;
            Engine.Resetting += pending.Clear;
        }

        internal static void Add(AnimationState state)
        {
            pending.Add(state);
        }

        private static void Tick()
        {
            foreach (AnimationState state in pending.ToArray())
            {
                Animation animation = state.animation;
                UnityArmatureComponent owner = animation.Armature.owner;
                bool ownerGone = (object)owner != null && owner == null;
                if (ownerGone || animation.lastAnimationState != state)
                {
                    pending.Remove(state);
                    continue;
                }
                if ((object)owner != null && !owner.isActiveAndEnabled) continue;
                state.currentTime += Time.deltaTime * animation.timeScale;
                if (state.currentTime < Duration) continue;
                pending.Remove(state);
                if ((object)owner != null)
                {
                    owner.DispatchDBEvent(EventObject.COMPLETE,
                        new EventObject { type = EventObject.COMPLETE, armature = animation.Armature, animationState = state });
                }
            }
        }
    }
}
