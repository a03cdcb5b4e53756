/*
 * Maps the running platform to a platform type: Android and iPhone have their own values, and
 * every other platform counts as web.
 */
using UnityEngine;

public static class GameSettings {
	public const string ADMOB_ID_ANDROID = "ca-app-pub-0000000000000000/0000000000";	//placeholder

	public enum PlatformTypes { android, ios, web };

	public static PlatformTypes getPlatform () {
		if (Application.platform == RuntimePlatform.Android) {
			return PlatformTypes.android;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return PlatformTypes.ios;
		}
		return PlatformTypes.web;
	}
}
