// Stand-in for NGUI's tweens: UITweener, TweenScale and TweenPosition.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	public float delay = 0f;
	// Null runs the tween linearly.
	public AnimationCurve animationCurve;

	float elapsed;

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.delay = 0f;
		comp.animationCurve = null;
		comp.elapsed = 0f;
		comp.enabled = true;
		return comp;
	}

	/// <summary>
	/// Tweens play once and then disable themselves; NGUI's UITweener also offers loop and
	/// ping-pong styles and onFinished callbacks, which this stub lacks.
	/// </summary>
	void Update() {
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;

		float factor = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(factor) : factor);
		if (factor >= 1f) enabled = false;
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenScale : UITweener {
	public Vector3 from;
	public Vector3 to;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp;
	}

	protected override void OnUpdate(float factor) {
		transform.localScale = from * (1f - factor) + to * factor;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}

	protected override void OnUpdate(float factor) {
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}
