/*
 * Fills in the level-complete menu: every ClockControl beneath it gets the time and award. With no
 * award, every CupControl is removed: the component alone if it sits on this object, otherwise its
 * whole object.
 */
using UnityEngine;

public class LevelComplete : MonoBehaviour {
	public void setUp (GameController.Award award, float timeTaken) {
		ClockControl[] clocks = GetComponentsInChildren<ClockControl>();
		for (int i = 0; i < clocks.Length; i++) {
			clocks[i].setUp(timeTaken, award);
		}

		// No award, no cup.
		if (award == GameController.Award.NONE) {
			CupControl[] cups = GetComponentsInChildren<CupControl>();
			for (int i = 0; i < cups.Length; i++) {
				if (cups[i].gameObject == gameObject) {
					Destroy(cups[i]);
				} else {
					Destroy(cups[i].gameObject);
				}
			}
		}
	}
}
