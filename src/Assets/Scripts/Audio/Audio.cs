using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Static front for all sound. Every source lives on the one _Audio object, and music sources are
/// kept by name.
/// </summary>
public static class Audio
{
	public enum FadeTypes { In, To }

	public static GameObject parentObject;
	/// <summary>
	/// Sources in this map are kept for their music and are never handed out for sound effects.
	/// </summary>
	public static Dictionary<string, AudioSource> music = new Dictionary<string, AudioSource>();
	public static bool musicMuted;

	// the muted state lives in the settings so that it is saved with them
	public static bool allMuted
	{
		get { return Settings.audio.mute; }
		set { Settings.audio.mute = value; }
	}

	public static void Initialize()
	{
		// An _Audio already in the scene is reused rather than a second one being made.
		parentObject = GameObject.Find("_Audio");
		if (parentObject == null)
			parentObject = new GameObject("_Audio");
		if (parentObject.GetComponent<AudioScript>() == null)
			parentObject.AddComponent<AudioScript>();
		// The name map is emptied, so a later PlayMusic adds a new source even for a name played
		// before.
		music.Clear();
		Debug.Log("[Audio] Available...");
	}

	public static void PlaySFX(string aPath)
	{
		PlaySFX(Resources.Load<AudioClip>("Audio/SFX/" + aPath));
	}

	public static void PlaySFX(AudioClip aClip)
	{
		// While all is muted, no source is taken or changed.
		if (allMuted)
			return;
		AudioSource source = GetFreeSource();
		source.clip = aClip;
		source.loop = false;
		source.volume = 1f;
		source.Play();
	}

	// returns the music's source (one per music name) so that callers can set its volume and fade it
	public static AudioSource PlayMusic(string aName)
	{
		Available();
		AudioSource source;
		if (!music.TryGetValue(aName, out source))
		{
			source = parentObject.AddComponent<AudioSource>();
			music[aName] = source;
		}
		// Play restarts the clip from the start when the name is already playing.
		source.clip = Resources.Load<AudioClip>("Audio/Music/" + aName);
		source.loop = true;
		source.volume = Settings.audio.musicVolume;
		// When muted, the source is still set up and returned, so callers can fade or play it
		// later.
		if (!allMuted && !musicMuted)
			source.Play();
		return source;
	}

	// In fades up to the music volume, To fades to aVolume times the music volume
	public static void FadeAudio(AudioSource aSource, FadeTypes aFadeType, float aSeconds, float aVolume = 1f)
	{
		Available();
		// Example: musicVolume 0.8 and aVolume 0.5 fade To 0.4 from the current volume.
		float from = aFadeType == FadeTypes.In ? 0f : aSource.volume;
		parentObject.GetComponent<AudioScript>().StartCoroutine(Fade(aSource, from, aVolume * Settings.audio.musicVolume, aSeconds));
	}

	private static IEnumerator Fade(AudioSource aSource, float aFrom, float aTo, float aSeconds)
	{
		// Unscaled time keeps the fade running while the time scale is changed. If the source
		// stops or aSeconds is 0, the volume is set to the end value at once.
		for (float time = 0f; time < aSeconds && aSource.isPlaying; time += Time.unscaledDeltaTime)
		{
			aSource.volume = Mathf.Lerp(aFrom, aTo, time / aSeconds);
			yield return null;
		}
		aSource.volume = aTo;
	}

	public static void StopMusic(string aName)
	{
		Available();
		AudioSource source;
		if (music.TryGetValue(aName, out source))
			source.Stop();
	}

	public static void StopAllMusic()
	{
		Available();
		foreach (AudioSource source in music.Values)
			source.Stop();
	}

	public static void StopAll()
	{
		Available();
		// This stops sound effects and music alike.
		foreach (AudioSource source in parentObject.GetComponents<AudioSource>())
			source.Stop();
	}

	public static void MuteMusic(bool aMute)
	{
		// Unmuting does not restart music; the next PlayMusic does.
		musicMuted = aMute;
		if (aMute)
			StopAllMusic();
		Debug.Log("[Audio] Music muted: " + aMute);
	}

	public static void MuteAll(bool aMute)
	{
		allMuted = aMute;
		if (aMute)
			StopAll();
		Debug.Log("[Audio] All muted: " + aMute);
	}

	// (re)creates _Audio when it is not there yet or was destroyed
	private static void Available()
	{
		if (parentObject == null)
			Initialize();
	}

	// a source that is neither playing nor kept for music, else a new one
	private static AudioSource GetFreeSource()
	{
		Available();
		foreach (AudioSource source in parentObject.GetComponents<AudioSource>())
			if (!source.isPlaying && !music.ContainsValue(source))
				return source;
		return parentObject.AddComponent<AudioSource>();
	}
}
