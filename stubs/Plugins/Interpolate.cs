// Stand-in for the Interpolate easing helper.
using UnityEngine;

public static class Interpolate {
	/// <summary>
	/// Cubic ease in and out from start over distance; t is the elapsed part of the time, 0 to 1.
	/// </summary>
	public static float EaseInOutCubic(float start, float distance, float t) {
		t = Mathf.Clamp01(t) * 2f;
		if (t < 1f) return distance / 2f * t * t * t + start;
		t -= 2f;
		return distance / 2f * (t * t * t + 2f) + start;
	}
}
