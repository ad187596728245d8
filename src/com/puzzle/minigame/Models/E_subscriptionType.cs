/*
 * Declares twelve enum values, from None at zero to VipweeklyOld at eleven.
 */
namespace com.puzzle.minigame.Models
{
	public enum E_subscriptionType
	{
		None,
		Coin900,
		Coin5000,
		Coin11000,
		Coin24000,
		Superbundle,
		RemoveADS,
		NoSubsription,
		Vipweek,
		VipMonth,
		Vipyear,
		VipweeklyOld

	}

}
