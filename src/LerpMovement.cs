/*
 * Eases the object's x and y toward a target each frame and leaves z alone. Targets are clamped to
 * optional limits, and setting limits clamps a target that is already set. Nothing moves until
 * setTarget is first called.
 */
using UnityEngine;

public class LerpMovement : MonoBehaviour {
	private Vector2 _target;
	private bool _hasTarget;
	private Vector2 _min;
	private Vector2 _max;
	private bool _hasLimits;
	private float _ease = 5f;		// fraction of the gap closed per second

	public void setLimits (Vector2 min, Vector2 max) {
		_min = min;
		_max = max;
		_hasLimits = true;
		if (_hasTarget) {
			_target = clampToLimits(_target);
		}
	}

	public void setTarget (Vector2 target) {
		_target = clampToLimits(target);
		_hasTarget = true;
	}

	void Update () {
		if (!_hasTarget) {
			return;
		}
		// With ease 5 and a 0.05 s frame, t is 0.25, so a gap of 4 closes by 1. Any frame over 0.2
		// s caps t at 1 and snaps to the target.
		float t = _ease * Time.deltaTime;
		if (t > 1) {
			t = 1;
		}
		Vector3 pos = transform.position;
		pos.x += (_target.x - pos.x) * t;
		pos.y += (_target.y - pos.y) * t;
		transform.position = pos;
	}

	private Vector2 clampToLimits (Vector2 v) {
		if (!_hasLimits) {
			return v;
		}
		v.x = clampAxis(v.x, _min.x, _max.x);
		v.y = clampAxis(v.y, _min.y, _max.y);
		return v;
	}

	// When the limits cross (the grid is narrower than the view) the middle is used.
	private float clampAxis (float v, float lo, float hi) {
		if (lo > hi) {
			return (lo + hi) * 0.5f;
		}
		if (v < lo) {
			return lo;
		}
		if (v > hi) {
			return hi;
		}
		return v;
	}
}
