using UnityEngine;

public class LevelSelectButtonDisplay : MonoBehaviour {
	public void setUp (int level) {
		BasicButton btn = GetComponent<BasicButton>();
		if (btn != null) {
			btn.unavailable = level > GameController.levelUnlocked;
		}

		// A recorded best time shows on the button's clock, in its cup's colour.
		float t = GameController.GetLevelTime(level);
		if (t > 0) {
			ClockControl[] clocks = GetComponentsInChildren<ClockControl>();
			if (clocks.Length > 0) {
				clocks[0].setUp(t, GameController.GetLevelAward(level));
			}
		}
	}
}
