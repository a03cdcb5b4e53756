/*
 * resetTile shows the crumbling tile again by enabling its renderer.
 */
using UnityEngine;

public class TileCrumble : MonoBehaviour {
	private SpriteRenderer _sr;

	void Awake () {
		_sr = GetComponent<SpriteRenderer>();
	}

	public void resetTile () {
		_sr.enabled = true;
	}
}
