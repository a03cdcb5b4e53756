/*
 * resetPos moves the tile back to its Start position; before Start has run it does nothing.
 */
using UnityEngine;

public class Tile : MonoBehaviour {
	private Vector3 _startPos;
	private bool _started;

	void Start () {
		_startPos = transform.position;
		_started = true;
	}

	public void resetPos () {
		if (_started) {
			transform.position = _startPos;
		}
	}
}
