using UnityEngine;

public class NumberFrame : MonoBehaviour {
	public Sprite[] frames;	// 0 to 9
	private SpriteRenderer _sr;

	// Called straight after Instantiate, so the renderer is looked up here rather than in Start.
	public void show (int n) {
		if (_sr == null) {
			_sr = GetComponent<SpriteRenderer>();
		}
		_sr.sprite = frames[n];
	}
}
