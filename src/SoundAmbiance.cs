/*
 * Chooses ambient loops for a level and starts and stops them through SoundManager. The chosen set
 * and the playing flag are static, shared by every instance. setAmbianceLoops must run before
 * playInGameBg starts the chosen loops. While rain is among them, Update plays thunder and sets
 * lightningFlash at random intervals.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundAmbiance : MonoBehaviour {
	public static bool lightningFlash = false;

	private static List<SoundManager.SFXTypes> _loops = new List<SoundManager.SFXTypes>();
	private static bool _bgPlaying = false;
	private static float _thunderWait = 0f;

	public static void setAmbianceLoops (GameController gc) {
		// Exactly one of rain, night, evening or day is chosen, in that priority, plus water when
		// the level has it; e.g. a rainy night with water gives rain and water.
		List<SoundManager.SFXTypes> loops = new List<SoundManager.SFXTypes>();
		if (gc.isRaining) {
			loops.Add(SoundManager.SFXTypes.ambiance_rain);
		} else if (gc.nightime) {
			loops.Add(SoundManager.SFXTypes.ambiance_night);
		} else if (gc.evening) {
			loops.Add(SoundManager.SFXTypes.ambiance_evening);
		} else {
			loops.Add(SoundManager.SFXTypes.ambiance_day);
		}
		if (gc.hasWater) {
			loops.Add(SoundManager.SFXTypes.ambiance_water);
		}

		// A previous level's loops that are not wanted any more stop.
		if (_bgPlaying) {
			foreach (SoundManager.SFXTypes t in _loops) {
				if (!loops.Contains(t)) {
					SoundManager.stopSFX(t);
				}
			}
		}
		_loops = loops;
	}

	public static void playInGameBg () {
		// The thunder wait is drawn only when the background starts from stopped, so calling this
		// again does not push the next thunder back.
		if (!_bgPlaying) {
			_thunderWait = Utils.randomDistribution(2, 8, 1);
		}
		foreach (SoundManager.SFXTypes t in _loops) {
			// Passed as unique loops, so a loop already playing is not started twice.
			SoundManager.PlaySFX(t, 1f, 1f, true, true);
		}
		_bgPlaying = true;
	}

	public static void stopInGameBg () {
		foreach (SoundManager.SFXTypes t in _loops) {
			SoundManager.stopSFX(t);
		}
		_bgPlaying = false;
	}

	void Update () {
		if (!_bgPlaying || !_loops.Contains(SoundManager.SFXTypes.ambiance_rain)) {
			return;
		}
		_thunderWait -= Time.deltaTime;
		if (_thunderWait <= 0) {
			SoundManager.PlaySFX(SoundManager.SFXTypes.thunder, 1f, Utils.varyPitch(), false, false);
			lightningFlash = true;
			_thunderWait = Utils.randomDistribution(2, 8, 1);
		}
	}
}
