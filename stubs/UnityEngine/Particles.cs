// Stand-in for the Unity engine: ParticleSystem (legacy properties and the emission module) and ParticleSystemRenderer. No particles are drawn; they are only counted from emission and lifetime.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystemRenderer : Renderer { }

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public float startDelay;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public bool playOnAwake = true;
		bool looping = true;
		bool emitting = true;
		float emissionRate = 10f;

		// The system's own clock runs with scaled time until Simulate pauses it.
		[NonSerialized] bool begun, playing, paused;
		[NonSerialized] float clock, stamp, lastSync, playStart, emitEnd, carry;
		[NonSerialized] List<(float from, float to, int count)> emitted;

		float now => paused ? clock : clock + Time.time - stamp;

		void StartAt(float aTime) { playing = true; playStart = aTime; emitEnd = looping ? float.PositiveInfinity : aTime + startDelay + duration; }
		// Records what was emitted since the last call (settings are constant in between) and drops dead particles.
		void Sync()
		{
			if (!begun) { begun = true; stamp = Time.time; emitted = new List<(float, float, int)>(); }
			float time = now;
			if (playing && emitting && emissionRate > 0f)
			{
				float from = Mathf.Max(lastSync, playStart + startDelay), to = Mathf.Min(time, emitEnd);
				if (to > from)
				{
					float amount = emissionRate * (to - from) + carry;
					int count = (int)amount;
					carry = amount - count;
					if (count > 0) emitted.Add((from, to, count));
				}
			}
			emitted.RemoveAll(e => e.to < time - startLifetime);
			lastSync = time;
		}

		public int particleCount
		{
			get
			{
				Sync();
				float oldest = now - startLifetime, alive = 0f;
				foreach (var e in emitted)
					alive += e.to <= e.from ? (e.from >= oldest ? e.count : 0) : e.count * Mathf.Clamp01((e.to - Mathf.Max(e.from, oldest)) / (e.to - e.from));
				return Mathf.CeilToInt(alive - 0.001f);
			}
		}
		public bool IsAlive() { Sync(); return (playing && now < emitEnd) || particleCount > 0; }
		public bool loop
		{
			get => looping;
			set
			{
				Sync();
				looping = value;
				if (playing) emitEnd = value ? float.PositiveInfinity : playStart + startDelay + duration * (duration > 0f ? Mathf.Max(1f, Mathf.Ceil((now - playStart - startDelay) / duration)) : 1f);
			}
		}
		public EmissionModule emission => new EmissionModule(this);

		void Awake() { if (playOnAwake) Play(); }

		public void Play()
		{
			Sync();
			if (paused) { paused = false; stamp = Time.time; }
			if (!IsAlive()) { emitted.Clear(); carry = 0f; }
			if (!playing || now >= emitEnd) StartAt(now);
		}
		public void Stop() { Sync(); if (playing) emitEnd = Mathf.Min(emitEnd, now); playing = false; }
		public void Emit(int aCount) { Sync(); emitted.Add((now, now, aCount)); }
		// Fast-forwards the system by aTime and leaves it paused, like Unity.
		public void Simulate(float aTime, bool withChildren = true, bool restart = true)
		{
			Sync();
			clock = now; paused = true;
			if (restart) { clock = lastSync = carry = 0f; emitted.Clear(); StartAt(0f); }
			clock += aTime;
			Sync();
		}

		// A view onto the system's emission settings.
		public class EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem aSystem) { system = aSystem; }
			public bool enabled { get => system.emitting; set { system.Sync(); system.emitting = value; } }
		}
	}
}
