/*
 * Records that automatic sign-in is allowed, then starts a GameServices sign-in.
 */
using UnityEngine;

public class GooglePlaySignInListener : MonoBehaviour {
	public static void androidSignIn () {
		SaveData.setCanAutoSignIn(1);
		GameServices.SignIn();
	}
}
