/*
 * Parents UI objects to the main camera and caches their SpriteRenderer for subclasses.
 */
using UnityEngine;

public class BasicUI : MonoBehaviour {
	protected SpriteRenderer _sr;

	private void Awake() {
		transform.parent = Camera.main.transform;
		_sr = this.gameObject.GetComponent<SpriteRenderer>();
	}

	public virtual void cleanUp() {

	}
}
