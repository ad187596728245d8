/*
 * Three offset modes, None, Additive and Override, valued 0 to 2.
 */
namespace DragonBones
{
    public enum OffsetMode
    {
        None,
        Additive,
        Override
    }
}
