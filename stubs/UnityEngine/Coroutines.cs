// Stand-in for Unity's coroutine types: Coroutine, WaitForSeconds and AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;

		// Runs up to the next yield; a yielded IEnumerator starts as a nested coroutine.
		internal void Step() {
			frame = Time.frameCount;
			try {
				if (!routine.MoveNext()) { done = true; return; }
			} catch (Exception e) {
				Debug.LogError(e);
				done = true;
				return;
			}
			wait = routine.Current;
			IEnumerator nested = wait as IEnumerator;
			if (nested != null) wait = owner.StartCoroutine(nested);
			WaitForSeconds w = wait as WaitForSeconds;
			if (w != null) until = Time.now + w.seconds;
		}

		// Never in the frame it last ran.
		internal bool Ready() {
			if (frame >= Time.frameCount) return false;
			if (wait is WaitForSeconds) return Time.now >= until;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			return true;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction {
		internal int level;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
