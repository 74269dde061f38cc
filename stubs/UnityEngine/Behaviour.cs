// Stand-in for Behaviour and MonoBehaviour (coroutines, Invoke) and the script attributes.
using System;
using System.Collections;

namespace UnityEngine {
	public class Behaviour : Component {
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && gameObject.activeInHierarchy) EngineHost.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		// Runs the routine at once up to its first yield; an inactive object can't start one (as in Unity).
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, routine = routine };
			EngineHost.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(IEnumerator routine) {
			foreach (Coroutine c in EngineHost.coroutines) if (c.owner == this && c.routine == routine) c.done = true;
		}

		public void StopAllCoroutines() {
			foreach (Coroutine c in EngineHost.coroutines) if (c.owner == this) c.done = true;
		}

		public void Invoke(string methodName, float time) {
			EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, name = methodName, at = Time.now + time });
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}
}
