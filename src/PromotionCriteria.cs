/*
 * A single check of whether promotion to the next rank is allowed.
 */
namespace WarOfDice{
	public interface PromotionCriteria{
		bool canPromoteToNextRank();
	}
}
