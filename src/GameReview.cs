/*
 * Counts played games in PlayerPrefs and asks for a review every tenth game, unless the player has
 * reviewed or opted out. Both flags are stored as int 1 and are not cleared here.
 */
using UnityEngine;
namespace WarOfDice{
class GameReview {

	private static int SHOW_REVIEW_POPUP_FREQUENCY = 10;

	public static void recordGamePlayed(){
		PlayerPrefs.SetInt("NumGamesPlayed", getNumGamesPlayed() + 1);
	}
	
	public static int getNumGamesPlayed(){
		return PlayerPrefs.GetInt("NumGamesPlayed", 0);
	}

	private static int gameHasBeenReviewed(){
		return PlayerPrefs.GetInt("GameHasBeenReviewed", 0);
	}
	
	private static int playerOptedOutReview(){
		return PlayerPrefs.GetInt("PlayerOptedOutReview", 0);
	}

	public static void markGameHasBeenReviewed(){
		PlayerPrefs.SetInt("GameHasBeenReviewed", 1);
	}
	
	
	public static void markPlayerOptedOutReview(){
		PlayerPrefs.SetInt("PlayerOptedOutReview", 1);
	}
	
	
	public static bool shouldShowReviewPopup(){
		
		Debug.Log("getNumGamesPlayed() = " + getNumGamesPlayed());
		Debug.Log("gameHasBeenReviewed() = " + gameHasBeenReviewed());
		Debug.Log("playerOptedOutReview() = " + playerOptedOutReview());
		Debug.Log("SHOW_REVIEW_POPUP_FREQUENCY = " + SHOW_REVIEW_POPUP_FREQUENCY);
		
		// With 10 or 20 games and neither flag set this is true; with 15 or 0 games it is false.
		return getNumGamesPlayed() > 0 && gameHasBeenReviewed() == 0 && playerOptedOutReview() == 0 
			 && (getNumGamesPlayed() % SHOW_REVIEW_POPUP_FREQUENCY == 0);
	}
	
	
}
}
