// Stands in for Unity Ads (UnityEngine.Advertisements): an ad that is ready once initialized and always plays to its end.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool initialized;

		public static bool isSupported { get { return true; } }

		public static void Initialize(string gameId) {
			initialized = true;
		}

		public static bool IsReady() {
			return initialized;
		}

		public static bool IsReady(string zoneId) {
			return initialized;
		}

		public static void Show() {
			Show(null, null);
		}

		public static void Show(string zoneId, ShowOptions options) {
			Debug.Log("Advertisement: ad shown to the end" + (zoneId == null ? "" : " (zone " + zoneId + ")"));
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
