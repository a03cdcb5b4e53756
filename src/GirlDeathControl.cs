/*
 * Plays a one-second death animation, with the static exists flag true from Awake until it ends.
 * At the end the level's tiles reset and a new player is added. The skip menu is shown if
 * GameController allows it, and then the object destroys itself.
 */
using UnityEngine;

public class GirlDeathControl : MonoBehaviour {
	public static bool exists = false;

	private float _animTime = 1f;
	private bool _done;

	void Awake () {
		exists = true;
	}

	void Update () {
		// Destroy takes effect later, so this flag stops the respawn from running twice.
		if (_done) {
			return;
		}
		_animTime -= Time.deltaTime;
		if (_animTime > 0) {
			return;
		}

		// The animation has ended: respawn, and offer the skip menu when due.
		_done = true;
		exists = false;
		GameObject master = GameObject.FindWithTag("GameController");
		if (master != null) {
			GameController gc = master.GetComponent<GameController>();
			gc.resetTiles();
			gc.addPlayer();
			if (gc.canAddSkipMenu()) {
				gc.addSkipMenu();
			}
		}
		Destroy(gameObject);
	}
}
