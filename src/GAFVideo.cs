using UnityEngine;

/// <summary>
/// The story scenes' own script. The GAF movie is art and cannot play here, so the story runs for
/// length seconds of game time, then goes on once to sceneOverride when set, else to nextScene.
/// </summary>
public class GAFVideo : MonoBehaviour {
	public static string sceneOverride;

	public float length = 5f;
	public string nextScene = "Title";

	private float _time;
	private bool _ended;

	private void Update () {
		if (_ended) {
			return;
		}
		_time += Time.deltaTime;
		if (_time < length) {
			return;
		}
		_ended = true;
		string scene = sceneOverride != null ? sceneOverride : nextScene;
		sceneOverride = null;
		GameObject.FindWithTag("GameController").GetComponent<GameController>().addTransition(scene);
	}
}
