// Stand-in for Application, Resources, PlayerPrefs (kept in a file), Debug and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine {
	public enum SystemLanguage {
		English = 10,
		Korean = 23,
	}

	public static class Application {
		public static SystemLanguage systemLanguage { get { return EngineHost.systemLanguage; } }

		// The level loads at the end of the frame.
		public static void LoadLevel(int index) {
			EngineHost.loads.Add(new AsyncOperation { level = index });
		}

		// Progress stops at 0.9 until allowSceneActivation; then the level loads at the end of that frame.
		public static AsyncOperation LoadLevelAsync(int index) {
			AsyncOperation op = new AsyncOperation { level = index };
			EngineHost.loads.Add(op);
			return op;
		}

		/// <summary>
		/// Neither call leaves the process: Quit only sets EngineHost.quitRequested, and OpenURL
		/// only appends the address to EngineHost.openedURLs.
		/// </summary>
		public static void Quit() { EngineHost.quitRequested = true; }
		public static void OpenURL(string url) { EngineHost.openedURLs.Add(url); }
	}

	public static class Resources {
		public static Object Load(string path) {
			GameObject prefab;
			return EngineHost.prefabs.TryGetValue(path, out prefab) ? prefab : null;
		}
	}

	// One "key<TAB>type:value" line per key, escaped; every Set writes the file.
	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> All() {
			if (values != null && loadedFrom == EngineHost.playerPrefsPath) return values;
			loadedFrom = EngineHost.playerPrefsPath;
			values = new Dictionary<string, string>();
			if (File.Exists(loadedFrom)) {
				foreach (string line in File.ReadAllLines(loadedFrom)) {
					int tab = line.IndexOf('\t');
					if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
				}
			}
			return values;
		}

		internal static void Forget() { values = null; }

		static string Get(string key, string type) {
			string v;
			return All().TryGetValue(key, out v) && v.StartsWith(type) ? v.Substring(type.Length) : null;
		}

		/// <summary>
		/// Unity writes PlayerPrefs to disk on PlayerPrefs.Save or on quit; here the whole store is
		/// rewritten at once on every Set.
		/// </summary>
		static void Set(string key, string value) {
			All()[key] = value;
			Write();
		}

		public static int GetInt(string key, int defaultValue = 0) {
			string v = Get(key, "i:");
			return v == null ? defaultValue : int.Parse(v);
		}
		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }

		static void Write() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in All()) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
			File.WriteAllLines(loadedFrom, lines.ToArray());
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class JsonUtility {
		/// <summary>
		/// JsonMapper follows LitJson's rules, not Unity's JsonUtility, which takes only
		/// serializable fields and has no dictionary support.
		/// </summary>
		public static string ToJson(object obj) { return JsonMapper.ToJson(obj); }
		public static T FromJson<T>(string json) { return JsonMapper.ToObject<T>(json); }
	}
}
