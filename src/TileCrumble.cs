using UnityEngine;

public class TileCrumble : MonoBehaviour {
	private SpriteRenderer _sr;

	void Awake () {
		_sr = GetComponent<SpriteRenderer>();
	}

	public void resetTile () {
		if (_sr == null) {
			_sr = GetComponent<SpriteRenderer>();
		}
		if (_sr != null) {
			_sr.enabled = true;
		}
	}
}
