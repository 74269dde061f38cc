// Stand-in for NGUI's UIPanel: the clipping offset of a scrolled panel.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public Vector2 clipOffset;
}
