using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the background music and the sound effects, by the clips' names, as far as the music and
/// sound settings allow. It lives through scene loads.
/// </summary>
public class SoundManager : SingletonMono<SoundManager> {
	#region Variables
	// The clips the scene gives; the music is the one named "bgm".
	public List<AudioClip> clips = new List<AudioClip>();

	Dictionary<string, AudioClip> soundList = new Dictionary<string, AudioClip>();
	AudioSource bgmSource;
	AudioSource soundSource;
	float bgmVolume = 1f;
	float fadeSpeed = 0f;
	#endregion

	public static SoundManager instance {
		get { return Instance; }
	}

	#region MonoBehaviour functions
	void Awake() {
		// Scene 0 loaded again brings a second copy; the first one stays.
		if (Instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		soundSource = gameObject.AddComponent<AudioSource>();
	}

	void Update() {
		bgmSource.volume = Mathf.MoveTowards(bgmSource.volume, bgmVolume, fadeSpeed * Time.deltaTime);
	}
	#endregion

	#region Custom functions
	public void SetSoundList() {
		soundList.Clear();
		for (int i = 0; i < clips.Count; i++)
			soundList[clips[i].name] = clips[i];
	}

	/// <summary>
	/// Starts the music if it is off, and brings its volume to volume over fadeTime seconds.
	/// </summary>
	public void PlayBGM(float fadeTime, float volume = 1f) {
		if (!Singleton<DataManager>.Instance.musicOn)
			return;

		if (!bgmSource.isPlaying) {
			bgmSource.clip = GetClip("bgm");
			bgmSource.Play();
		}
		bgmVolume = volume;
		if (fadeTime <= 0f) bgmSource.volume = volume;
		else fadeSpeed = Mathf.Abs(volume - bgmSource.volume) / fadeTime;
	}

	public void StopBGM() {
		bgmSource.Stop();
	}

	public void playSound(string name, float volume = 1f) {
		if (!Singleton<DataManager>.Instance.soundOn)
			return;

		AudioClip clip = GetClip(name);
		if (clip != null)
			soundSource.PlayOneShot(clip, volume);
	}

	public void PauseSound() {
		soundSource.Pause();
	}

	public void ResumeSound() {
		soundSource.UnPause();
	}

	AudioClip GetClip(string name) {
		AudioClip clip;
		soundList.TryGetValue(name, out clip);
		return clip;
	}
	#endregion
}
