/*
 * Read-source choices, cache-or-network or network only, and gravity members with explicit integer
 * values.
 */
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork, ReadNetworkOnly
    }

    public enum Gravity
    {
        TOP = 48, BOTTOM = 80, LEFT = 3, RIGHT = 5, CENTER_HORIZONTAL = 1
    }
}
