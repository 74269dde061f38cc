// Stand-in for Unity's Input, Time, Screen and SystemInfo, fed by EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		Escape = 27,
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input {
		internal static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		internal static bool held, wasHeld, pendingHeld;

		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Always 0 in this stub, unlike Unity, which counts the touches currently on the screen.
		/// </summary>
		public static int touchCount { get { return 0; } }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

		internal static void NextFrame() {
			keysDown = pendingKeys;
			pendingKeys = new HashSet<KeyCode>();
			wasHeld = held;
			held = pendingHeld;
		}

		internal static void Reset() {
			pendingKeys.Clear();
			keysDown.Clear();
			held = wasHeld = pendingHeld = false;
			mousePosition = Vector3.zero;
		}
	}

	public static class Time {
		internal static double now;

		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1280 by 720 in this stub, unlike Unity, which reports the real screen or window
		/// size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public enum DeviceType { Desktop }

	public static class SystemInfo {
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string deviceUniqueIdentifier { get { return EngineHost.deviceUniqueIdentifier; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "PC"; } }
	}
}
