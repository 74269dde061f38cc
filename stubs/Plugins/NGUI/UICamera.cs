// Stand-in for NGUI's UICamera: delivers events to objects on the layers its mask lets through.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour {
	static List<UICamera> list = new List<UICamera>();

	public LayerMask eventReceiverMask = -1;

	void OnEnable() {
		list.Add(this);
	}

	void OnDisable() {
		list.Remove(this);
	}

	/// <summary>
	/// Sends funcName to go as a touch on it would: only an active object on a layer that an
	/// enabled UI camera takes events from receives it.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj) {
		if (go == null || !go.activeInHierarchy) return;
		if (!list.Exists(c => ((int)c.eventReceiverMask & (1 << go.layer)) != 0)) return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
