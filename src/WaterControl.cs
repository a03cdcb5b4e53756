using UnityEngine;

public class WaterControl : MonoBehaviour {
	private GameController _gc;
	private float _targetY;
	private bool _moving;
	private float _ease = 4f;		// fraction of the gap closed per second

	void Start () {
		_gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
	}

	public void setNewWaterLevel (float y) {
		_targetY = y;
		_moving = true;
	}

	void Update () {
		if (!_moving) {
			return;
		}
		Vector3 pos = transform.position;
		float t = _ease * Time.deltaTime;
		if (t > 1) {
			t = 1;
		}
		pos.y += (_targetY - pos.y) * t;
		if (Mathf.Abs(_targetY - pos.y) < 0.005f) {
			pos.y = _targetY;
			_moving = false;
		}
		transform.position = pos;
		_gc.waterline = pos.y;
	}
}
