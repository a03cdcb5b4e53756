/*
 * Keeps each unlocked achievement in PlayerPrefs under "achievement_" plus its id, stored as 1,
 * and reports every unlock to GameServices as well.
 */
using UnityEngine;

public static class Achievements {
	// placeholder ids
	public static string id_noturningback			= "noturningback";
	public static string id_perfectrun				= "perfectrun";
	public static string id_nevergiveup				= "nevergiveup";
	public static string id_goldentouch				= "goldentouch";
	public static string id_startofthecollection	= "startofthecollection";
	public static string id_alltrophies				= "alltrophies";
	public static string id_midastouch				= "midastouch";
	public static string id_reunited				= "reunited";
	public static string id_batheinglory			= "batheinglory";
	public static string id_thehardway				= "thehardway";

	/// <summary>
	/// An id that was never unlocked, or holds any value other than 1, reads as false.
	/// </summary>
	public static bool getAchievement (string id) {
		return PlayerPrefs.GetInt("achievement_" + id, 0) == 1;
	}

	/// <summary>
	/// The local flag is written and saved before GameServices is told.
	/// </summary>
	public static void unlockAchievement (string id) {
		PlayerPrefs.SetInt("achievement_" + id, 1);
		PlayerPrefs.Save();
		GameServices.UnlockAchievement(id);
	}
}
