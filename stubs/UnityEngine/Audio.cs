// Stand-in for the Unity engine: AudioSource and AudioClip. No sound: a source is playing until its clip's length has passed in scaled time (or while it loops).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal AudioClip() { }
		public float length { get; internal set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] float startTime;

		public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);
		public void Play() { playing = clip != null; startTime = Time.time; }
		public void Stop() { playing = false; }
	}
}
