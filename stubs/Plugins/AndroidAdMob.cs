// Stand-in for the Android native plugin's AdMob ads (see README.md). A banner is made, loads a
// frame later (raising OnLoadedAction) and is shown; showing, hiding and refreshing print its
// state. The interstitial loads a frame after it is asked for and prints when it is shown.
using System;
using UnityEngine;

public enum GADBannerSize {
	SMART_BANNER
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController> {
	private bool interstitialLoaded;

	/// <summary>Sets the banner ad unit; nothing to show.</summary>
	public void Init(string adUnitId) {
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner(anchor, size);
		NextFrame(banner.Loaded);
		return banner;
	}

	/// <summary>Sets the interstitial ad unit; nothing to show.</summary>
	public void SetInterstisialsUnitID(string id) {
	}

	/// <summary>Adds a targeting keyword; nothing to show.</summary>
	public void AddKeyword(string keyword) {
	}

	public void LoadInterstitialAd() {
		NextFrame(() => interstitialLoaded = true);
	}

	public void ShowInterstitialAd() {
		if (interstitialLoaded) {
			Debug.Log("[ads] interstitial shown");
		}
	}
}

public class GoogleMobileAdBanner {
	private readonly TextAnchor anchor;
	private readonly GADBannerSize size;
	private bool loaded;
	private bool visible = true;

	public event Action<GoogleMobileAdBanner> OnLoadedAction;
#pragma warning disable CS0067  // never raised: the banner always loads
	public event Action<GoogleMobileAdBanner> OnFailedLoadingAction;
#pragma warning restore CS0067

	internal GoogleMobileAdBanner(TextAnchor anchor, GADBannerSize size) {
		this.anchor = anchor;
		this.size = size;
	}

	internal void Loaded() {
		loaded = true;
		OnLoadedAction?.Invoke(this);
	}

	public void Show() {
		visible = true;
		Print("shown");
	}

	public void Hide() {
		visible = false;
		Print("hidden");
	}

	public void Refresh() {
		Print("refreshed");
	}

	private void Print(string what) {
		Debug.Log("[ads] banner " + what + " (" + size + " at " + anchor + ", " + (visible ? "visible" : "hidden") + (loaded ? "" : ", not loaded yet") + ")");
	}
}
