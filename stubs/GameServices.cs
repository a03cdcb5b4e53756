// Stand-in for the platform services the game calls: ads, rewarded video, the app store, sign-in,
// the achievements screen, sharing, analytics and the native exit dialog. Nothing real is reached:
// each call writes what it did. The store always answers unpaid: nothing is bought or restored.
using UnityEngine;

public static class GameServices {
	private static bool _signedIn;
	private static bool _adLoaded;
	private static bool _appleAds;
	private static bool _screenshot;

	public static bool IsPlayerSignedIn() {
		return _signedIn;
	}

	public static void SignIn() {
		_signedIn = true;
		say("SignIn: player signed in");
	}

	public static void ForceSignOut() {
		_signedIn = false;
		say("ForceSignOut: player signed out");
	}

	public static void LoadAd(string id) {
		_adLoaded = true;
		say("LoadAd: interstitial " + id + " loaded from " + (_appleAds ? "Apple ads" : "AdMob"));
	}

	public static bool IsAdLoaded() {
		return _adLoaded;
	}

	public static void ShowAd() {
		say(_adLoaded ? "ShowAd: interstitial shown" : "ShowAd: no interstitial loaded");
		_adLoaded = false;
	}

	public static void UseAppleAds() {
		_appleAds = true;
		say("UseAppleAds: ads now come from Apple ads");
	}

	public static bool IsVideoAdAvailable() {
		return false;
	}

	public static void ShowVideoAd() {
		say("ShowVideoAd: no video ad is available");
	}

	public static void RemoveAdsInApp() {
		say("RemoveAdsInApp: not bought (unpaid)");
	}

	public static void RestoreInApp() {
		say("RestoreInApp: nothing to restore (unpaid)");
	}

	public static void ShowAchievements() {
		say("ShowAchievements: achievements screen shown");
	}

	public static void UnlockAchievement(string id) {
		say("UnlockAchievement: " + id);
	}

	public static void ShowExitConfirm() {
		say("ShowExitConfirm: exit dialog shown");
	}

	public static void TakeScreenShotForSharing() {
		_screenshot = true;
		say("TakeScreenShotForSharing: screenshot kept");
	}

	public static void SocialShareWithScreenshot(string network, string text) {
		say("SocialShareWithScreenshot: " + network + (_screenshot ? " with screenshot: " : ": ") + text);
		_screenshot = false;
	}

	public static void TrackEvent(string category, string action, string label) {
		say("TrackEvent: " + category + " / " + action + " / " + label);
	}

	public static void TrackScreenView(string name) {
		say("TrackScreenView: " + name);
	}

	private static void say(string what) {
		Debug.Log("GameServices." + what);
	}
}
