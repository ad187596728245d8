// Stand-in for the Spine runtime's AnimationState, TrackEntry and Animation: tracks hold animation names, time runs on the stand-in engine's frame loop, and an animation completes one second after it starts (a looping one at the end of each loop).
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    /// <summary>
    /// An animation known by name; without skeleton data every animation lasts one second.
    /// </summary>
    public class Animation
    {
        public const float DefaultDuration = 1f;

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class TrackEntry
    {
        internal bool completed;

        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TrackTime { get; set; }
        public float AnimationStart { get; set; }
        public float AnimationEnd { get; set; }

        /// <summary>
        /// Time within the animation: wraps when looping, stops at AnimationEnd otherwise.
        /// </summary>
        public float AnimationTime
        {
            get
            {
                float length = AnimationEnd - AnimationStart;
                if (Loop)
                {
                    return length <= 0f ? AnimationStart : AnimationStart + TrackTime % length;
                }
                return Mathf.Min(AnimationStart + TrackTime, AnimationEnd);
            }
        }

        public bool IsComplete
        {
            get { return TrackTime >= AnimationEnd - AnimationStart; }
        }

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate End;
        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnStart()
        {
            if (Start != null) Start(this);
        }

        internal void OnEnd()
        {
            if (End != null) End(this);
        }

        internal void OnComplete()
        {
            if (Complete != null) Complete(this);
        }

        public override string ToString()
        {
            return Animation == null ? "<none>" : Animation.Name;
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();
        private readonly SkeletonData data;

        /// <summary>The component that owns this state; its activity gates the frame updates.</summary>
        internal Behaviour owner;

        public AnimationState(SkeletonData data)
        {
            // A null data gives an empty SkeletonData here, where Spine's AnimationState takes
            // AnimationStateData and throws ArgumentNullException on null.
            this.data = data ?? new SkeletonData();
        }

        public float TimeScale { get; set; } = 1f;

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;

        internal bool HasTracks
        {
            get
            {
                foreach (TrackEntry entry in tracks)
                {
                    if (entry != null) return true;
                }
                return false;
            }
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, data.FindAnimation(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            // A null animation gives an entry with no animation and zero length here, where Spine
            // throws ArgumentNullException.
            TrackEntry entry = NewEntry(trackIndex, animation, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            tracks[trackIndex] = null;
            RaiseEnd(current);
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                ClearTrack(i);
            }
        }

        /// <summary>
        /// Moves every track on by delta seconds (times TimeScale) and raises Complete for an animation
        /// that does not loop when it reaches its end, and for one that loops at the end of each loop.
        /// </summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null) continue;
                float before = entry.TrackTime;
                entry.TrackTime += delta * entry.TimeScale;
                float length = entry.AnimationEnd - entry.AnimationStart;
                bool loopEnds = entry.Loop && length > 0f && (int)(entry.TrackTime / length) > (int)(before / length);
                if (loopEnds || (!entry.Loop && !entry.completed && entry.IsComplete))
                {
                    entry.completed = true;
                    entry.OnComplete();
                    if (Complete != null) Complete(entry);
                }
            }
        }

        private TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
        {
            return new TrackEntry
            {
                Animation = animation,
                TrackIndex = trackIndex,
                Loop = loop,
                AnimationEnd = animation == null ? 0f : animation.Duration
            };
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            TrackEntry previous = tracks[trackIndex];
            tracks[trackIndex] = entry;
            if (previous != null)
            {
                RaiseEnd(previous);
            }
            entry.OnStart();
            if (Start != null) Start(entry);
            SpineTicker.Add(this);
        }

        private void RaiseEnd(TrackEntry entry)
        {
            entry.OnEnd();
            if (End != null) End(entry);
        }
    }

    /// <summary>
    /// Runs the animation states that have something on a track, once a frame, while their component is active.
    /// </summary>
    internal static class SpineTicker
    {
        private static readonly List<AnimationState> active = new List<AnimationState>();

        static SpineTicker()
        {
            Engine.Tick += Tick;
            Engine.Resetting += active.Clear;
        }

        internal static void Add(AnimationState state)
        {
            if (!active.Contains(state))
            {
                active.Add(state);
            }
        }

        private static void Tick()
        {
            foreach (AnimationState state in active.ToArray())
            {
                Behaviour owner = state.owner;
                bool ownerGone = (object)owner != null && owner == null;
                if (ownerGone || !state.HasTracks)
                {
                    active.Remove(state);
                    continue;
                }
                if ((object)owner != null && !owner.isActiveAndEnabled) continue;
                float scale = 1f;
                if (owner is Spine.Unity.SkeletonAnimation animation)
                {
                    scale = animation.timeScale;
                }
                else if (owner is Spine.Unity.SkeletonGraphic graphic)
                {
                    scale = graphic.timeScale;
                }
                // spine-unity's SkeletonAnimation and SkeletonGraphic advance their state in their
                // own Update, by Time.deltaTime times timeScale; here the state moves on
                // Engine.Tick, after every Update has run.
                state.Update(Time.deltaTime * scale);
            }
        }
    }
}
