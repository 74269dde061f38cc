// Stand-in for the Unity player loop: the host registers scenes and prefabs and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class EngineHost {
		internal class Invocation {
			public MonoBehaviour owner;
			public string name;
			public double at;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		public static bool quitRequested;
		public static List<string> openedURLs = new List<string>();
		public static SystemLanguage systemLanguage = DefaultLanguage();
		public static string playerPrefsPath = Env("PLAYERPREFS_PATH", "PlayerPrefs.txt");
		public static string deviceUniqueIdentifier = Env("DEVICE_ID", Environment.MachineName);

		static string Env(string name, string fallback) { return Environment.GetEnvironmentVariable(name) ?? fallback; }

		static SystemLanguage DefaultLanguage() {
			SystemLanguage lang;
			return Enum.TryParse(Env("SYSTEM_LANGUAGE", ""), out lang) ? lang : SystemLanguage.English;
		}

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }

		public static void RegisterPrefab(string path, Func<GameObject> build) {
			prefabs[path] = new GameObject(path.Substring(path.LastIndexOf('/') + 1), build);
		}

		public static void LoadScene(int index) {
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			// An index with no registered scene throws KeyNotFoundException after the old roots
			// are already destroyed; Unity instead logs an error and keeps the current scene.
			scenes[index]();
		}

		/// <summary>
		/// The only messages sent each frame are Start, Update, LateUpdate and OnGUI. FixedUpdate
		/// and the physics and mouse callbacks are never sent. OnGUI runs once per frame, whereas
		/// Unity calls it once per GUI event.
		/// </summary>
		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.now += deltaTime;
			Time.frameCount++;
			Input.NextFrame();

			StartNew();
			foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Live(mb)) Call(mb, "Update");

			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.owner == null) c.done = true;
				if (!c.done && c.Ready()) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
			foreach (Invocation i in invokes.ToArray()) {
				if (i.at > Time.now || !invokes.Remove(i)) continue;
				if (i.owner != null) Call(i.owner, i.name);
			}

			foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Live(mb)) Call(mb, "LateUpdate");
			GUI.labels.Clear();
			foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Live(mb)) Call(mb, "OnGUI");

			// A level loads before the end-of-frame destroy, so what its objects destroy in Awake never updates.
			foreach (AsyncOperation op in loads.ToArray()) {
				op.progress = 0.9f;
				if (!op.allowSceneActivation) continue;
				loads.Remove(op);
				LoadScene(op.level);
				op.progress = 1;
				op.isDone = true;
			}

			while (toDestroy.Count > 0) {
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		// Start for each behaviour awoken since; input reaches a loaded scene only after this, as in Unity.
		public static void StartNew() {
			foreach (MonoBehaviour mb in Behaviours()) {
				if (!mb.started && mb.awoken && Live(mb)) {
					mb.started = true;
					Call(mb, "Start");
				}
			}
		}

		public static void RunFor(float seconds, float step = 0.05f) {
			int frames = (int)Math.Ceiling(seconds / step - 1e-4);
			for (int i = 0; i < frames; i++) Frame(step);
		}

		public static bool RunUntil(Func<bool> condition, float maxSeconds, float step = 0.05f) {
			for (float t = 0; t < maxSeconds && !condition(); t += step) Frame(step);
			return condition();
		}

		public static void Reset() {
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			toDestroy.Clear();
			coroutines.Clear();
			invokes.Clear();
			loads.Clear();
			prefabs.Clear();
			scenes.Clear();
			Time.now = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			Input.Reset();
			quitRequested = false;
			openedURLs.Clear();
			systemLanguage = DefaultLanguage();
			playerPrefsPath = Env("PLAYERPREFS_PATH", "PlayerPrefs.txt");
			deviceUniqueIdentifier = Env("DEVICE_ID", Environment.MachineName);
			PlayerPrefs.Forget();
			Random.rnd = new System.Random(0);
		}

		public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }

		public static void SetMouse(Vector3 position, bool button0Held) {
			Input.mousePosition = position;
			Input.pendingHeld = button0Held;
		}

		#region Internals
		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects) foreach (Component c in go.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		// Calls the script's method of that name (any access, zero or one parameter) if it has one; a returned IEnumerator runs as a coroutine.
		internal static bool Call(MonoBehaviour mb, string name, object arg = null) {
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(mb.GetType(), out byName)) methods[mb.GetType()] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!byName.TryGetValue(name, out m)) {
				for (Type t = mb.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo c in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (c.Name == name && c.GetParameters().Length <= 1) { m = c; break; }
				}
				byName[name] = m;
			}
			if (m == null) return false;
			try {
				IEnumerator routine = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg }) as IEnumerator;
				if (routine != null) mb.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		// Awake once, then OnEnable when enabled.
		internal static void Activate(MonoBehaviour mb) {
			if (!mb.awoken) {
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		// After an active-state or parent change: OnEnable/OnDisable where activeInHierarchy changed; deactivation stops coroutines.
		internal static void Refresh(GameObject go) {
			bool now = go.activeInHierarchy;
			if (now != go.lastActive) {
				go.lastActive = now;
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (now) {
						Activate(mb);
					} else {
						mb.StopAllCoroutines();
						if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
					}
				}
			}
			foreach (Transform child in go.transform) Refresh(child.gameObject);
		}

		internal static void DestroyNow(Object o) {
			if (o == null) return;
			GameObject go = o as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.destroyed = go.transform.destroyed = true;
				objects.Remove(go);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			Component comp = (Component)o;
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null) {
				mb.StopAllCoroutines();
				invokes.RemoveAll(i => i.owner == mb);
				if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
				if (mb.awoken) Call(mb, "OnDestroy");
			}
			comp.destroyed = true;
			comp.gameObject.components.Remove(comp);
		}

		// A registered prefab is built afresh; any other object is copied with its children and components,
		// and references into the copied tree point at the copies.
		internal static GameObject Instantiate(GameObject original) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			// The build delegate runs anew each time. Changes made to the registered prefab object
			// after registration therefore never reach its copies, unlike Unity's Instantiate,
			// which copies the prefab as it stands.
			if (original.build != null) {
				GameObject built = original.build();
				built.name = original.name + "(Clone)";
				return built;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Clone(original, map);
			// Only Object-typed fields declared on MonoBehaviours are repointed. References held
			// in arrays or lists, or on other component types, still point into the original tree,
			// whereas Unity remaps serialized references in lists too.
			foreach (Object o in map.Values) {
				if (!(o is MonoBehaviour)) continue;
				for (Type t = o.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
						Object v = f.GetValue(o) as Object, nv;
						if ((object)v != null && map.TryGetValue(v, out nv)) f.SetValue(o, nv);
					}
				}
			}
			copy.name = original.name + "(Clone)";
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			Refresh(copy);
			return copy;
		}

		static GameObject Clone(GameObject src, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(src.name) { layer = src.layer, tag = src.tag, active = src.active, lastActive = false };
			map[src] = copy;
			map[src.transform] = copy.transform;
			copy.transform.localPosition = src.transform.localPosition;
			copy.transform.localRotation = src.transform.localRotation;
			copy.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component cc = (Component)c.Copy();
				cc.go = copy;
				MonoBehaviour mb = cc as MonoBehaviour;
				if (mb != null) mb.awoken = mb.started = false;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.transform) {
				GameObject cg = Clone(child.gameObject, map);
				cg.transform.parentT = copy.transform;
				copy.transform.children.Add(cg.transform);
			}
			return copy;
		}
		#endregion
	}
}
