/*
 * OutCode values are bit flags, so Left with Top combines to 5; TweenState has three states.
 */
namespace DragonBones
{
    internal enum OutCode
    {
        InSide = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8
    }

    internal enum TweenState
    {
        None = 0,
        Once = 1,
        /// <summary>
        /// 始终
        /// </summary>
        Always = 2
    }
}
