using UnityEngine;

/// <summary>
/// The scene's component of type T; when the scene has none, a new GameObject with it is made.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour {
	static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}
}
