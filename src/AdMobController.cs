/*
 * Shows and hides one shared banner ad through the AndroidAdMobController singleton. On each show
 * it first initialises the controller, or switches its banner unit ID if the ID differs, then
 * creates the banner once at the top centre and refreshes it on later calls.
 */
using UnityEngine;

namespace WarOfDice
{
public class AdMobController: AdControllerInterface {
	public AdMobController(){}

	static string AD_UNIT_ID = "ca-app-pub-0000000000000000/0000000000";
	static GoogleMobileAdBanner BANNER = null;
	public void show(){
		// show banner ad
		if (Singletone<AndroidAdMobController>.instance.IsInited)
		{
			if (!Singletone<AndroidAdMobController>.instance.BannersUunitId.Equals(AD_UNIT_ID))
			{
				Singletone<AndroidAdMobController>.instance.SetBannersUnitID(AD_UNIT_ID);
			}
		}
		else
		{
			Singletone<AndroidAdMobController>.instance.Init(AD_UNIT_ID);
		}


		if (BANNER == null)
		{
			GADBannerSize size = GADBannerSize.SMART_BANNER;
			TextAnchor anchor = TextAnchor.UpperCenter;

			BANNER = Singletone<AndroidAdMobController>.instance.CreateAdBanner(anchor, size);
		}
		else
			BANNER.Refresh();


		// A newly created banner that has not finished loading is not shown on this call.
		if (BANNER.IsLoaded && !BANNER.IsOnScreen)
			BANNER.Show();
	}

	public void hide(){
		if (BANNER != null)
			BANNER.Hide();
	}
			
}
}
