// Stand-in for spine-unity's SkeletonAnimation and SkeletonGraphic components: each holds a Skeleton and an AnimationState (made on first use, never null) and draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public interface ISkeletonComponent
    {
        Skeleton Skeleton { get; }
    }

    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    /// <summary>
    /// Makes the skeleton and animation state of one component; a copy taken by Instantiate makes its own.
    /// </summary>
    internal static class SpineParts
    {
        /// <summary>
        /// Unlike spine-unity, where the skeleton is built from the component's skeleton data asset
        /// when the component initializes, this stub makes an empty skeleton, whose data is named
        /// after the component, the first time one is asked for.
        /// </summary>
        internal static Skeleton MakeSkeleton(ref Skeleton skeleton, Behaviour owner)
        {
            if (skeleton == null || skeleton.owner != owner)
            {
                skeleton = new Skeleton(new SkeletonData { Name = owner.name });
                skeleton.owner = owner;
            }
            return skeleton;
        }

        internal static AnimationState MakeState(ref AnimationState state, Skeleton skeleton, Behaviour owner)
        {
            if (state == null || state.owner != owner)
            {
                state = new AnimationState(skeleton.Data);
                state.owner = owner;
            }
            return state;
        }

        /// <summary>What Awake does with the serialized start values: the skin and the first animation.</summary>
        internal static void ApplyStartValues(Skeleton skeleton, AnimationState state, string skinName, string animationName, bool loop)
        {
            if (!string.IsNullOrEmpty(skinName))
            {
                skeleton.SetSkin(skinName);
            }
            if (!string.IsNullOrEmpty(animationName))
            {
                state.SetAnimation(0, animationName, loop);
            }
        }
    }

    public class SkeletonAnimation : MonoBehaviour, ISkeletonComponent, IAnimationStateComponent
    {
        public string initialSkinName;
        public bool loop;
        public float timeScale = 1f;
        [SerializeField] private string _animationName;

        [System.NonSerialized] private Skeleton _skeleton;
        [System.NonSerialized] private AnimationState _state;

        public Skeleton skeleton
        {
            get { return SpineParts.MakeSkeleton(ref _skeleton, this); }
        }

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        public AnimationState state
        {
            get { return SpineParts.MakeState(ref _state, skeleton, this); }
        }

        public AnimationState AnimationState
        {
            get { return state; }
        }

        /// <summary>The animation on track 0; setting it plays that animation with the loop setting (empty clears the track).</summary>
        public string AnimationName
        {
            get
            {
                TrackEntry entry = state.GetCurrent(0);
                return entry == null || entry.Animation == null ? null : entry.Animation.Name;
            }
            set
            {
                _animationName = value;
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        private void Awake()
        {
            SpineParts.ApplyStartValues(skeleton, state, initialSkinName, _animationName, loop);
        }
    }

    /// <summary>The UI version of SkeletonAnimation.</summary>
    public class SkeletonGraphic : MonoBehaviour, ISkeletonComponent, IAnimationStateComponent
    {
        public string initialSkinName;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;

        [System.NonSerialized] private Skeleton _skeleton;
        [System.NonSerialized] private AnimationState _state;

        public Skeleton Skeleton
        {
            get { return SpineParts.MakeSkeleton(ref _skeleton, this); }
        }

        public AnimationState AnimationState
        {
            get { return SpineParts.MakeState(ref _state, Skeleton, this); }
        }

        private void Awake()
        {
            SpineParts.ApplyStartValues(Skeleton, AnimationState, initialSkinName, startingAnimation, startingLoop);
        }
    }
}
