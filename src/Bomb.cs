/*
 * reset shows the bomb again and, once Start has run, moves it back to where it stood at Start.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
	private SpriteRenderer _sr;
	private Vector3 _startPos;
	private bool _started;

	void Awake () {
		_sr = GetComponent<SpriteRenderer>();
	}

	void Start () {
		_startPos = transform.position;
		_started = true;
	}

	public void reset () {
		_sr.enabled = true;
		if (_started) {
			transform.position = _startPos;
		}
	}
}
