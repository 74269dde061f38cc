// Stand-in for NGUI's UIButton: runs its onClick delegates when the UI camera sends OnClick.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Color defaultColor = Color.white;

	// A disabled button takes no clicks, as NGUI's does with its collider off.
	public bool isEnabled {
		get { return enabled; }
		set { enabled = value; }
	}

	void OnClick() {
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
