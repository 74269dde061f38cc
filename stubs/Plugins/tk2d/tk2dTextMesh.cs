// Stand-in for 2D Toolkit's tk2dTextMesh: a text shown in the world.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
}
