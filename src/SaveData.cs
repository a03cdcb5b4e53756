/*
 * Reads and writes progress in PlayerPrefs with one key per level, made by appending the level
 * number, e.g. level 3's cup is under "levelCup3". Every setter saves at once, and unset keys read
 * as 0, false or 0 seconds.
 */
using UnityEngine;

public static class SaveData {

	// 3 gold, 2 silver, 1 bronze, 0 none
	public static int getLevelCup (int level) {
		return PlayerPrefs.GetInt("levelCup" + level, 0);
	}
	public static void setLevelCup (int level, int cup) {
		PlayerPrefs.SetInt("levelCup" + level, cup);
		PlayerPrefs.Save();
	}

	// seconds, 0 when no time is recorded
	public static float getLevelTime (int level) {
		return PlayerPrefs.GetFloat("levelTime" + level, 0f);
	}
	public static void setLevelTime (int level, float seconds) {
		PlayerPrefs.SetFloat("levelTime" + level, seconds);
		PlayerPrefs.Save();
	}

	public static bool getLevelUnlocked (int level) {
		// Only a stored 1 counts as unlocked; the setter can only unlock, never lock.
		return PlayerPrefs.GetInt("levelUnlocked" + level, 0) == 1;
	}
	public static void setLevelUnlocked (int level) {
		PlayerPrefs.SetInt("levelUnlocked" + level, 1);
		PlayerPrefs.Save();
	}

	public static bool getGameComplete () {
		return PlayerPrefs.GetInt("gameComplete", 0) == 1;
	}
	public static void setGameComplete () {
		PlayerPrefs.SetInt("gameComplete", 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The value is stored as given, with no check.
	/// </summary>
	public static void setCanAutoSignIn (int val) {
		PlayerPrefs.SetInt("canAutoSignIn", val);
		PlayerPrefs.Save();
	}
}
