/*
 * No audio device here: keeps what plays (the music, its volume, the loops) and logs each start and stop.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SoundManager {
	public enum SFXTypes { btn_click, btn_back, cupTing, bossAtmos, generator_loop, generator_fade, water_drain, waves_loop, ambiance_birds,
		ambiance_rain, ambiance_night, ambiance_evening, ambiance_day, ambiance_water, thunder };
	public enum SoundMusicTypes { main, gameover, level_complete };

	/// <summary>
	/// The loops now playing: PlaySFX with unique skips a type already here, and stopSFX logs only
	/// when it actually removes one.
	/// </summary>
	private static HashSet<SFXTypes> _loops = new HashSet<SFXTypes>();

	private static bool _hasLastMusic = false;
	private static SoundMusicTypes _lastMusic;
	private static float _lastMusicVolume;
	private static bool _lastMusicLoop;

	public static void PlaySFX (SFXTypes type, float volume, float pitch, bool loop, bool unique) {
		// While muted, sounds are neither logged nor recorded, so a muted loop is not in the set.
		if (getSFXMute()) {
			return;
		}
		if (loop) {
			if (unique && _loops.Contains(type)) {
				return;
			}
			_loops.Add(type);
			Debug.Log("SFX loop start " + type);
		} else {
			Debug.Log("SFX " + type);
		}
	}

	/// <summary>
	/// The last music is remembered before the mute check, so unmuting through toggleMusic replays
	/// it; the delay is not kept, and restartMusic passes 0.
	/// </summary>
	public static void PlayMusic (SoundMusicTypes type, float volume, float delay, bool loop) {
		_hasLastMusic = true;
		_lastMusic = type;
		_lastMusicVolume = volume;
		_lastMusicLoop = loop;
		if (getMusicMute()) {
			return;
		}
		Debug.Log("Music start " + type + " volume " + volume);
	}

	/// <summary>
	/// Only logged: the remembered volume stays as last given to PlayMusic, so a restart uses that
	/// volume, not the faded one.
	/// </summary>
	public static void fadeMusic (float volume, float speed) {
		Debug.Log("Music fade to " + volume);
	}

	public static void stopMusic () {
		Debug.Log("Music stop");
	}

	public static void restartMusic () {
		if (_hasLastMusic) {
			PlayMusic(_lastMusic, _lastMusicVolume, 0f, _lastMusicLoop);
		}
	}

	public static void stopSFX (SFXTypes type) {
		if (_loops.Remove(type)) {
			Debug.Log("SFX loop stop " + type);
		}
	}

	public static void stopAllSFX () {
		foreach (SFXTypes type in _loops) {
			Debug.Log("SFX loop stop " + type);
		}
		_loops.Clear();
	}

	/// <summary>
	/// Muting stops and forgets every loop, so unmuting starts none; a loop plays again only on a
	/// later PlaySFX call, e.g. SoundAmbiance.playInGameBg.
	/// </summary>
	public static void toggleSFX () {
		bool mute = !getSFXMute();
		PlayerPrefs.SetInt("sfxMute", mute ? 1 : 0);
		PlayerPrefs.Save();
		if (mute) {
			stopAllSFX();
		}
	}

	public static void toggleMusic () {
		bool mute = !getMusicMute();
		PlayerPrefs.SetInt("musicMute", mute ? 1 : 0);
		PlayerPrefs.Save();
		if (mute) {
			stopMusic();
		} else {
			restartMusic();
		}
	}

	/// <summary>
	/// Only a stored 1 means muted; unset reads as not muted.
	/// </summary>
	public static bool getSFXMute () {
		return PlayerPrefs.GetInt("sfxMute", 0) == 1;
	}

	public static bool getMusicMute () {
		return PlayerPrefs.GetInt("musicMute", 0) == 1;
	}
}
