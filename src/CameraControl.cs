/*
 * Drives the camera through its LerpMovement. While a player is set, each frame targets the
 * player's position as clamped by GameController.clampCameraToScreen. holdCameraPos drops the
 * player and disables the lerp; Update counts the hold down and enables the lerp again when it
 * ends. The camera then stays still until followPlayer is called again.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
	private GameController _gc;
	private LerpMovement _lerp;
	private GameObject _player;
	private float _holdTime;

	void Start () {
		_gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
	}

	public void followPlayer (GameObject player) {
		_player = player;
	}

	// Stops following and keeps the camera still for the given time.
	public void holdCameraPos (float seconds) {
		_player = null;
		_holdTime = seconds;
		LerpMovement lerp = getLerp();
		if (lerp != null) {
			lerp.enabled = false;
		}
	}

	// Takes effect once any hold has ended.
	public void setBossTopWheelPos (Vector2 pos) {
		LerpMovement lerp = getLerp();
		if (lerp != null) {
			lerp.setTarget(pos);
		}
	}

	void Update () {
		LerpMovement lerp = getLerp();
		// While the hold runs, the player is not followed, and a hold of zero or less is skipped
		// at once.
		if (_holdTime > 0) {
			_holdTime -= Time.deltaTime;
			if (_holdTime <= 0 && lerp != null) {
				lerp.enabled = true;
			}
			return;
		}

		if (_player == null || lerp == null) {
			return;
		}
		lerp.setTarget(_gc.clampCameraToScreen(_player.transform.position));
	}

	/// <summary>
	/// Looked up lazily, so holdCameraPos and setBossTopWheelPos work even if they are called
	/// before this component's Start.
	/// </summary>
	private LerpMovement getLerp () {
		if (_lerp == null) {
			_lerp = GetComponent<LerpMovement>();
		}
		return _lerp;
	}
}
