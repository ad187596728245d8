// Stand-in for DOTween (Demigiant): the enums and delegates the game names.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InOutSine,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast
    }

    public enum PathType
    {
        Linear
    }

    public enum PathMode
    {
        Full3D
    }

    public enum ScrambleMode
    {
        None,
        Numerals
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

// Present so `using DG.Tweening.Core.Enums;` compiles.
namespace DG.Tweening.Core.Enums
{
}

// Present so `using DG.Tweening.Plugins.Options;` compiles.
namespace DG.Tweening.Plugins.Options
{
}
