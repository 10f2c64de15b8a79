// Stand-in for the Unity engine: Coroutine, YieldInstruction, WaitForSeconds and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		MonoBehaviour owner;
		IEnumerator routine;
		bool done;
		Coroutine waitingFor, waiter;
		int resumeFrame;
		double resumeTime;

		internal static Coroutine Start(MonoBehaviour anOwner, IEnumerator aRoutine)
		{
			Coroutine coroutine = new Coroutine { owner = anOwner, routine = aRoutine };
			running.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		// Runs the routine up to its next yield and notes what it waits for: null or a number = next frame, WaitForSeconds = scaled time, a Coroutine or IEnumerator = its end.
		void Advance()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
			if (done) return;
			if (!more) { Finish(); return; }
			object yielded = routine.Current;
			resumeFrame = Time.frameCount + (EngineLoop.inStep ? 1 : 0);
			resumeTime = yielded is WaitForSeconds wait ? Time.timeD + wait.seconds : 0;
			Coroutine inner = yielded as Coroutine ?? (yielded is IEnumerator nested ? Start(owner, nested) : null);
			if (inner != null && !inner.done) { waitingFor = inner; inner.waiter = this; }
		}

		void Finish()
		{
			Stop();
			if (waiter != null && !waiter.done && waiter.waitingFor == this) { waiter.waitingFor = null; waiter.Advance(); }
		}

		internal void Stop() { done = true; running.Remove(this); }

		internal static void StopAll(MonoBehaviour anOwner)
		{
			foreach (Coroutine c in running.ToArray()) if (c.owner == (object)anOwner) c.Stop();
		}

		// Resumes the coroutines that are due this frame; those of destroyed or inactive objects stop.
		internal static void RunAll()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done || c.waitingFor != null) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
				if (Time.frameCount >= c.resumeFrame && Time.timeD >= c.resumeTime - 1e-5) c.Advance();
			}
		}
	}
}
