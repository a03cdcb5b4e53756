using UnityEngine;

public class WheelControl : MonoBehaviour {
	public bool withPlayer;

	private Vector3 _startRotation;
	private bool _autoTurn;
	private int _dir;
	private float _degreesPerSecond = 45f;

	void Awake () {
		_startRotation = transform.eulerAngles;
	}

	public void autoTurnActivate (int dir) {
		_dir = dir;
		_autoTurn = true;
	}

	public void resetRotation () {
		transform.eulerAngles = _startRotation;
	}

	void Update () {
		if (!_autoTurn) {
			return;
		}
		Vector3 rot = transform.eulerAngles;
		rot.z += _dir * _degreesPerSecond * Time.deltaTime;
		transform.eulerAngles = rot;
	}
}
