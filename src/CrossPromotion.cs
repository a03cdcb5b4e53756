using UnityEngine;

/// <summary>
/// Persistent singleton that opens the maker's more-games page. The flag holds until the app is
/// back in front.
/// </summary>
public class CrossPromotion : MonoBehaviour {
	public static CrossPromotion instance;

	public bool crossPromotionCurrentlyDisplayed;

	private string _moreGamesURL = "https://www.studio.example/mobile/";

	private void Awake () {
		if (!instance) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	public void OpenMoreRalnozo () {
		Application.OpenURL(_moreGamesURL);
		crossPromotionCurrentlyDisplayed = true;
	}

	private void OnApplicationPause (bool paused) {
		if (!paused) {
			crossPromotionCurrentlyDisplayed = false;
		}
	}
}
