// Stand-in for the Unity engine: legacy Animation, AnimationState, AnimationClip, WrapMode. Nothing moves: the clip's state only keeps its time (scaled time times speed).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public WrapMode wrapMode;
		public float length { get; internal set; } = 1f;
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		internal bool enabled;
		float baseTime, stamp, rate = 1f;

		float time { get => enabled ? baseTime + (Time.time - stamp) * rate : baseTime; set { baseTime = value; stamp = Time.time; } }
		public float speed { get => rate; set { time = time; rate = value; } }
		internal bool playing => enabled && (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong || clip.wrapMode == WrapMode.ClampForever || time < clip.length);
		internal void Set(bool anEnabled) { time = 0f; enabled = anEnabled; }
	}

	// Holds a state for its clip; enumerating it gives the states.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		[NonSerialized] List<AnimationState> stateList = new List<AnimationState>();

		List<AnimationState> states
		{
			get
			{
				if (clip != null && !stateList.Exists(state => state.clip == clip)) stateList.Add(new AnimationState { clip = clip });
				return stateList;
			}
		}
		public bool isPlaying => states.Exists(state => state.playing);
		public bool Play()
		{
			Stop();
			AnimationState played = states.Find(state => state.clip == clip);
			played?.Set(true);
			return played != null;
		}
		public void Stop() { foreach (AnimationState state in states) state.Set(false); }
		public IEnumerator GetEnumerator() => states.GetEnumerator();
	}
}
