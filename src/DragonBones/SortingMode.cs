/*
 * Two sorting modes, by Z or by order, valued 0 and 1.
 */
namespace DragonBones
{
    public enum SortingMode
    {
        SortByZ, SortByOrder
    }
}
