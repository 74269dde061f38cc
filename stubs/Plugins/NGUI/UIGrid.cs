// Stand-in for NGUI's UIGrid: lays its children out in cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly = false;
	public bool hideInactive = true;

	/// <summary>
	/// This stub ignores animateSmoothly and moves children straight to their cells, whereas NGUI's
	/// UIGrid springs them into place.
	/// </summary>
	public void Reposition() {
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform) {
			if (!hideInactive || child.gameObject.activeSelf) children.Add(child);
		}
		if (sorting == Sorting.Alphabetic) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		for (int i = 0; i < children.Count; i++) {
			Vector3 pos = children[i].localPosition;
			if (arrangement == Arrangement.Horizontal) children[i].localPosition = new Vector3(cellWidth * i, 0f, pos.z);
			else children[i].localPosition = new Vector3(0f, -cellHeight * i, pos.z);
		}
	}
}
