/*
 * Declares nine enum values, from close at zero to buyCoins at eight.
 */
namespace com.puzzle.minigame.manager
{
    public enum MaxLimitType
    {
        close, clickHint, playHint, clickBuyMax,completeBuyMax,gotoShop,backFromShop,clickBuyCoins,buyCoins
	}
}
