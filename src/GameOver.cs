/*
 * Centres the panel on the camera, 0.1 units below the middle, and hides it and all child sprites
 * for 0.5 s; Update then shows them all at once. It relies on BasicUI.Awake having cached _sr.
 */
using UnityEngine;

public class GameOver : BasicUI {
	float _wait = 0.5f;
	// Use this for initialization
	void Start () {
		
		Vector3 lp = transform.position;
		lp.x = Camera.main.transform.position.x;
		lp.y = Camera.main.transform.position.y;
		lp.y -= 0.1f;
		transform.position = lp;
		_sr.enabled = false;
		
		SpriteRenderer[] childRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer childRenderer in childRenderers) {
			childRenderer.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {

		if (!_sr.enabled) {
			_wait -= Time.deltaTime;
			if (_wait <= 0) {
				_sr.enabled = true;
				
				SpriteRenderer[] childRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
				foreach (SpriteRenderer childRenderer in childRenderers) {
					childRenderer.enabled = true;
				}
			}
		}
	}
}
