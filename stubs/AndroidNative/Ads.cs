// Stand-in for the third-party Android plugin: the ads banner (nothing is fetched or paid; the
// banner's state changes are logged).
using UnityEngine;

/// <summary>One shared instance per type, created on first use.</summary>
public abstract class Singletone<T> where T : class, new() {
	static T shared;
	public static T instance {
		get {
			if (shared == null){
				shared = new T();
			}
			return shared;
		}
	}
}

public enum GADBannerSize { SMART_BANNER }

public class AndroidAdMobController : Singletone<AndroidAdMobController> {
	public bool IsInited { get; private set; }
	public string BannersUunitId { get; private set; }

	public void Init(string unitId){
		IsInited = true;
		BannersUunitId = unitId;
	}

	public void SetBannersUnitID(string unitId){ BannersUunitId = unitId; }

	/// <summary>The banner is loaded at once and is not on screen until shown.</summary>
	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size){ return new GoogleMobileAdBanner(); }
}

public class GoogleMobileAdBanner {
	public bool IsLoaded { get; private set; } = true;
	public bool IsOnScreen { get; private set; }

	public void Show(){
		IsOnScreen = true;
		Debug.Log("Ad banner shown");
	}

	public void Hide(){
		IsOnScreen = false;
		Debug.Log("Ad banner hidden");
	}

	public void Refresh(){ Debug.Log("Ad banner refreshed"); }
}
