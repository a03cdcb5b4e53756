using UnityEngine;

/// <summary>
/// The level clock. Counts only while in game and not paused.
/// </summary>
public class TimerInGame : MonoBehaviour {
	private GameController _gc;
	private float _time;		// since resetTimer
	private float _timeTaken;	// since the level began

	private void Start () {
		_gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
	}

	private void Update () {
		if (_gc.state != _gc.IN_GAME || GameController.isPaused) {
			return;
		}
		_time += Time.deltaTime;
		_timeTaken += Time.deltaTime;
	}

	public float getTime () {
		return _time;
	}

	public float getTimeTaken () {
		return _timeTaken;
	}

	public void resetTimer () {
		_time = 0;
	}

	public GameController.Award GetAward () {
		float t = getTimeTaken();
		if (t <= 30) {
			return GameController.Award.GOLD;
		} else if (t <= 60) {
			return GameController.Award.SILVER;
		} else if (t <= 90) {
			return GameController.Award.BRONZE;
		}
		return GameController.Award.NONE;
	}
}
