// Stand-in for NGUI's UIProgressBar: a value from 0 to 1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour {
	public float value;
}
