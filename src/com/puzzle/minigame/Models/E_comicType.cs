/*
 * Declares four enum values, with None as the zero default.
 */
namespace com.puzzle.minigame.Models
{
    public enum E_comicType
    {
        None, type1, type2, type3
    }
}
