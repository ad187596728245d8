/*
 * Four skin slots, glasses, hat, nose and ears, valued 0 to 3.
 */
namespace GameItem
{
    public enum SkinSlot
    {
        glasses,
        hat,
        nose,
        ears
    }
}
