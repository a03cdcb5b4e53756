using UnityEngine;

/// <summary>
/// Sits on the GameController object and updates first, so every other script reads this
/// frame's pointer.
/// </summary>
public class InputHandler : MonoBehaviour {
	public static Vector3 touchPos;
	public static bool touchDown;

	private void Update () {
		if (Camera.main != null) {
			touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		touchDown = Input.GetMouseButton(0);
	}
}
