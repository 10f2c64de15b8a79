using UnityEngine;

// Lives on _Audio: runs the fades and keeps the music within the settings (mute, music volume) as they change
public class AudioScript : MonoBehaviour
{
	private void Update()
	{
		// The stop runs every frame, so any sound started while muted is cut at once.
		if (Audio.allMuted)
			Audio.StopAll();
		// Volumes are only lowered here. Raising musicVolume does not raise music that is already
		// playing.
		foreach (AudioSource source in Audio.music.Values)
			source.volume = Mathf.Min(source.volume, Settings.audio.musicVolume);
	}
}
