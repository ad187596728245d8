/*
 * Two dress categories, glass and hat, valued 0 and 1.
 */
namespace GameItem
{
    public enum E_dressType
    {
        glass,
        hat
    }
}
