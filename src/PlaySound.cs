using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sound state: whether music and sounds are on (GamePreferences), which music runs
/// (the ambient of the menus or the battle music), and which sounds are playing. A sound plays for
/// its clip's length ("Sounds/" + its path), a looped one until the sounds are turned off. During a
/// phone call nothing plays. There is no audio device here: nothing is heard.
/// </summary>
public class PlaySound
{
	private enum Music
	{
		None,
		Ambient,
		Battle
	}

	/// <summary>
	/// The time each playing sound ends, by its clip's name ("Fireworks" for "menu/Fireworks").
	/// </summary>
	private static Dictionary<string, float> playingSounds = new Dictionary<string, float>();

	private static Music music = Music.None;
	private static bool isMusicPaused = false;
	private static bool isPhoneCall = false;

	private static bool IsMusicEnabled
	{
		get { return GamePreferences.gamePreferences != null && GamePreferences.gamePreferences.isMusicEnable; }
	}

	private static bool IsSoundEnabled
	{
		get { return GamePreferences.gamePreferences != null && GamePreferences.gamePreferences.isSoundEnable; }
	}

	/// <summary>
	/// Takes the music and sound settings from the preferences; the menus' ambient starts if the
	/// main menu waits for it.
	/// </summary>
	public static void SetPreferences()
	{
		if (!IsSoundEnabled)
		{
			playingSounds.Clear();
		}
		if (MainMenu.isNeedStartAmbient && IsMusicEnabled)
		{
			StartMusic(Music.Ambient);
		}
	}

	public static void ToggleMusic()
	{
		GamePreferences.gamePreferences.isMusicEnable = !GamePreferences.gamePreferences.isMusicEnable;
		GamePreferences.SavePreferences();
		SetPreferences();
	}

	public static void ToggleSounds()
	{
		GamePreferences.gamePreferences.isSoundEnable = !GamePreferences.gamePreferences.isSoundEnable;
		GamePreferences.SavePreferences();
		SetPreferences();
	}

	/// <summary>
	/// Plays the sound at path (under "Sounds/"), at pitch (2 plays twice as fast) and volume;
	/// nothing when sounds are off or during a call.
	/// </summary>
	public static void playSound(string path, float pitch = 1f, bool isLooped = false, float volume = 1f)
	{
		if (!IsSoundEnabled || isPhoneCall || volume <= 0f)
		{
			return;
		}
		AudioClip clip = Resources.Load<AudioClip>("Sounds/" + path);
		float length = clip != null ? clip.length : 0f;
		playingSounds[path.Substring(path.LastIndexOf('/') + 1)] = isLooped ? float.MaxValue : Time.time + length / Mathf.Max(pitch, 0.01f);
	}

	/// <summary>
	/// Whether the sound of this clip name is still playing; "Ambient" and "Battle" are the
	/// music, playing while it is on and not paused.
	/// </summary>
	public static bool isPlaying(string soundName)
	{
		if (music != Music.None && soundName == music.ToString())
		{
			return IsMusicEnabled && !isMusicPaused && !isPhoneCall;
		}
		float endTime;
		return playingSounds.TryGetValue(soundName, out endTime) && Time.time < endTime;
	}

	public static void ChangeAmbientToBattle()
	{
		StartMusic(Music.Battle);
	}

	public static void ChangeBattleToAmbient()
	{
		StartMusic(Music.Ambient);
	}

	/// <summary>
	/// Pauses the music until the next change of music (the end of a battle).
	/// </summary>
	public static void PauseGameMusic()
	{
		isMusicPaused = true;
	}

	/// <summary>
	/// The device tells of a phone call starting (true) or ending (false).
	/// </summary>
	public static void PhoneCallDelegate(bool isCalling)
	{
		isPhoneCall = isCalling;
		if (isCalling)
		{
			playingSounds.Clear();
		}
	}

	private static void StartMusic(Music newMusic)
	{
		music = newMusic;
		isMusicPaused = false;
		if (newMusic == Music.Ambient)
		{
			MainMenu.isNeedStartAmbient = false;
			MainMenu.isAmbientStarted = true;
		}
	}
}
