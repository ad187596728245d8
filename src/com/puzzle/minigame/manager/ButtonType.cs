/*
 * Declares nine enum values, from ShopFreeCoin at zero to LineHint at eight.
 */
namespace com.puzzle.minigame.manager
{
    public enum ButtonType
    {
		ShopFreeCoin,
		Shop_Item1,
		Shop_Item2,
		Shop_Item3,
		Shop_Item4,
		Shop_Item5_Bundle,
		Subscribe,
		SpinLottery,
		LineHint
    }
}
