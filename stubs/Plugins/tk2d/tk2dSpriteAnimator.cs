// Stand-in for 2D Toolkit's sprite animation: tk2dSpriteAnimator, its library, clips and frames.
using UnityEngine;

public class tk2dSpriteAnimationFrame {
	public bool triggerEvent;
	public string eventInfo = "";
}

public class tk2dSpriteAnimationClip {
	/// <summary>
	/// Only Loop and Once exist here; 2D Toolkit also has ping-pong, loop-section, random and
	/// single-frame modes.
	/// </summary>
	public enum WrapMode { Loop, Once }

	public string name;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;

	public tk2dSpriteAnimationFrame GetFrame(int frame) {
		return frames[frame];
	}
}

public class tk2dSpriteAnimation {
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name) {
		return System.Array.Find(clips, c => c.name == name);
	}
}

public class tk2dSpriteAnimator : MonoBehaviour {
	public tk2dSpriteAnimation Library = new tk2dSpriteAnimation();

	public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
	public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip currentClip;
	float clipTime;
	int frame;
	bool playing;

	/// <summary>
	/// Plays the named clip from its first frame; the clip that is already playing goes on.
	/// </summary>
	public void Play(string name) {
		tk2dSpriteAnimationClip clip = Library.GetClipByName(name);
		if (clip == null) {
			Debug.LogError("Unable to find clip named '" + name + "' in library");
			return;
		}
		if (playing && clip == currentClip) return;

		currentClip = clip;
		clipTime = 0f;
		frame = -1;
		playing = true;
		SetFrame(0);
	}

	void Update() {
		if (!playing) return;
		clipTime += Time.deltaTime;

		int count = currentClip.frames.Length;
		int f = (int)(clipTime * currentClip.fps);
		if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop) {
			SetFrame(count > 0 ? f % count : 0);
		} else if (f < count) {
			SetFrame(f);
		} else {
			// A clip played once completes after its frames' time.
			playing = false;
			if (AnimationCompleted != null) AnimationCompleted(this, currentClip);
		}
	}

	/// <summary>
	/// This only tracks the frame index and fires the frame's event; unlike 2D Toolkit, it never
	/// changes the shown sprite.
	/// </summary>
	void SetFrame(int f) {
		if (f == frame || f >= currentClip.frames.Length) return;
		frame = f;
		if (currentClip.frames[f].triggerEvent && AnimationEventTriggered != null) AnimationEventTriggered(this, currentClip, f);
	}
}
