/*
 * Declares six enum values, from character at zero to defaultActor at five.
 */
namespace com.puzzle.minigame.Models
{
    public enum E_collisionType
    {
        character, fish, enemy, female, attacks, defaultActor
    }
}
