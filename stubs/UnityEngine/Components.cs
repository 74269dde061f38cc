// Stand-in for the built-in components (camera, colliders and the 2D ray check, renderers, audio) and immediate-mode GUI.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	// Orthographic, looking along +z; rotation is ignored.
	public class Camera : Behaviour {
		public float orthographicSize = 5;

		// The active camera tagged MainCamera, else the first active camera.
		public static Camera main {
			get {
				Camera first = null;
				foreach (GameObject go in EngineHost.objects) {
					Camera c = go.GetComponent<Camera>();
					if (c == null || !c.enabled || !go.activeInHierarchy) continue;
					if (go.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float k = 2 * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
		}

		public Ray ScreenPointToRay(Vector3 p) {
			Vector3 o = ScreenToWorldPoint(p);
			o.z = transform.position.z;
			return new Ray(o);
		}
	}

	// Along +z.
	public struct Ray {
		public Vector3 origin;

		internal Ray(Vector3 origin) { this.origin = origin; }
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;

		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics {
		// Every active box collider whose world rectangle holds the ray's x,y, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray) {
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject go in EngineHost.objects) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					BoxCollider box = c as BoxCollider;
					if (box == null || !box.enabled) continue;
					Vector3 a = box.transform.TransformPoint(box.center - box.size / 2), b = box.transform.TransformPoint(box.center + box.size / 2);
					Vector3 o = ray.origin;
					if (o.x >= Math.Min(a.x, b.x) && o.x <= Math.Max(a.x, b.x) && o.y >= Math.Min(a.y, b.y) && o.y <= Math.Max(a.y, b.y))
						hits.Add(new RaycastHit { collider = box, distance = Math.Abs(box.transform.position.z - o.z) });
				}
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}
	}

	public class Collider : Behaviour { }

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public class Collision {
		public Transform transform { get; internal set; }
	}

	public class Renderer : Behaviour { }

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	public class AudioClip : Object { }

	// No sound device: it keeps its clip, volume and playing state.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = true; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyleState {
		public Color textColor;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI {
		// What OnGUI drew this frame.
		public static List<string> labels = new List<string>();

		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
	}

	// Editor-only drawing: nothing to draw here.
	public static class Gizmos {
		public static Color color { get; set; }

		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
