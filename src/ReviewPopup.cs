#if UNITY_ANDROID || UNITY_EDITOR
using UnityEngine;

namespace WarOfDice
{
	internal class ReviewPopup {
		private static string REVIEW_POPUP_TITLE = "Please rate WarOfDice";
		private static string REVIEW_POPUP_TEXT = "Will you tell us how do you like this game?";
		private static string REVIEW_URL = "https://play.google.com/store/apps/details?id=com.alleno.zenberex.WarOfDice";
		
		public delegate void PostPopupAction();
		public PostPopupAction postPopupAction;

		public void show() {			
			if (REVIEW_URL != null) {
				AndroidRateUsPopUp rateUsPopUp = AndroidRateUsPopUp.Create(REVIEW_POPUP_TITLE, REVIEW_POPUP_TEXT, REVIEW_URL);
				rateUsPopUp.addEventListener("complete", onRatePopUpClose);
			}
		}
		
		private void onRatePopUpClose(CEvent e) {
			((AndroidRateUsPopUp)e.dispatcher).removeEventListener("complete", onRatePopUpClose);
			string eventData = e.data.ToString();
			
			Debug.Log("onRatePopUpClose.result = " + eventData);

			if ("RATED".Equals(eventData)) {
				Debug.Log("Player has rated the game");
				GameReview.markGameHasBeenReviewed();
			} else if("DECLINED".Equals(eventData)) {
				Debug.Log("Player doesn't want to rated the game");
				GameReview.markPlayerOptedOutReview();
			} else if("REMIND".Equals(eventData)) {
				Debug.Log("Player wants to rate the game later");
			} else {
				Debug.LogError("Invalid response " + eventData);
			}

			if (postPopupAction != null) {
				postPopupAction.Invoke();
			}
		}
	}
}
#endif
