/*
 * Pans the camera over three generator wheels, from index 2 down to 0, then ends the boss scene.
 * Each pan sets a target and passes it to CameraControl, and Update starts the next pan once the
 * camera is within 0.3 units of it. After the last wheel, the generator sound fades, a letterbox
 * animates in, and a single StoryClose transition runs.
 */
using UnityEngine;

public class BossCameraMovment : MonoBehaviour {
	private GameController _gc;
	private Generator _gen;
	private int _index;
	private Vector3 _target;
	private Vector3 _camPos;

	private bool _finished;
	
	void Start () {
		GameObject master = GameObject.FindWithTag("GameController");
		_gc = master.GetComponent<GameController>();
		_gen = master.GetComponent<Generator>();
		_finished = false;
		// _gen.wheels must hold at least three entries, because the first pan reads index 2 and
		// each pan decrements the index.
		_index = 2;
		panCameraToTop();
		_camPos = Camera.main.transform.position;
	}
	void OnDestroy() {
		SoundManager.stopAllSFX();
	}
	void Update () {
		if (GameController.isPaused) { return ;}	
		_camPos = Camera.main.transform.position;

		float dist = Utils.distance(_camPos, _target);
		if (dist < 0.3f) {
			if (_index < 0) {
				if (!_finished) {
					_gc.addTransition ("StoryClose", true, true);
					_finished = true;
					_gc.hasSponge = false;
					_gc.isRaining = false;
					_gc.nightime = false;
					SoundAmbiance.stopInGameBg();
				}
			} else {
				panCameraToTop();
			}
		}
	}

	private void panCameraToTop() {
		Vector3 wheelPos = _gen.wheels[_index].transform.position;
		_target = Camera.main.transform.position;
		_target.x = wheelPos.x;
		_target.y = wheelPos.y;
		Camera.main.GetComponent<CameraControl>().setBossTopWheelPos(new Vector2(_target.x, _target.y));
		_index -= 1;
		if (_index < 0) {
			SoundManager.stopSFX(SoundManager.SFXTypes.generator_loop);
			SoundManager.PlaySFX(SoundManager.SFXTypes.generator_fade, 0.5f, 1f, false, false);
			_gen.addLetterBoxAnimIn();
		}


	}
}
