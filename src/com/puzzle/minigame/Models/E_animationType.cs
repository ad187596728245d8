/*
 * Declares five enum values, from idle at zero to dizziness at four.
 */
namespace com.puzzle.minigame.Models
{
    public enum E_animationType
    {
        idle, getOut, success, getIn, dizziness
    }
}
