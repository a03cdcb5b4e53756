/*
 * On Android, with no player signed in, passes 0 to SaveData.setCanAutoSignIn at start.
 */
using UnityEngine;

public class CancelledSignInCheck : MonoBehaviour {

	void Start () {
		if(GameSettings.getPlatform() == GameSettings.PlatformTypes.android && !GameServices.IsPlayerSignedIn()){
			SaveData.setCanAutoSignIn(0);
		}
	}
}
