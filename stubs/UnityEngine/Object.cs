// Stand-in for UnityEngine.Object and Component: names, destroy, instantiate, find, and the destroyed-equals-null rule.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objName = "";

		public string name {
			get { Component c = this as Component; return c != null ? c.gameObject.name : objName; }
			set { Component c = this as Component; if (c != null) c.gameObject.name = value; else objName = value; }
		}

		internal Object Copy() { return (Object)MemberwiseClone(); }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Destruction happens at the end of the frame.
		public static void Destroy(Object obj) {
			if (obj != null && !EngineHost.toDestroy.Contains(obj)) EngineHost.toDestroy.Add(obj);
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		/// <summary>
		/// Only a GameObject can be cloned in this stub, and a Component throws an invalid cast,
		/// while Unity clones its GameObject and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original) {
			return EngineHost.Instantiate((GameObject)original);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject go = EngineHost.Instantiate((GameObject)original);
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go;
		}

		// A live component of the type; active objects first.
		public static Object FindObjectOfType(Type type) {
			// Unity skips inactive objects here, but this stub returns one on an inactive object
			// when no active match exists.
			Component found = null;
			foreach (GameObject go in EngineHost.objects) {
				foreach (Component c in go.components) {
					if (!type.IsInstanceOfType(c) || c.destroyed) continue;
					if (go.activeInHierarchy) return c;
					if (found == null) found = c;
				}
			}
			return found;
		}
	}

	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
	}
}
