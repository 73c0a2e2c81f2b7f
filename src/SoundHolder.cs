/*
 * Fades the AudioSource's volume linearly from its value at FadeOut to zero over the given seconds
 * of frame time, then stops the source.
 */
using UnityEngine;

public class SoundHolder : MonoBehaviour {

	public AudioSource _audioSource;

	private float fadeDuration;
	private float fadeTime;
	private float fadeStartVolume;
	private bool isFading = false;

	/// <summary>
	/// Takes the AudioSource already on this object, so add that before this component.
	/// </summary>
	void Awake() {
		_audioSource = GetComponent<AudioSource>();
	}

	void Update() {
		if (isFading) {
			fadeTime += Time.deltaTime;
			_audioSource.volume = Mathf.Lerp(fadeStartVolume, 0f, fadeTime / fadeDuration);
			if (fadeTime >= fadeDuration) {
				isFading = false;
				_audioSource.Stop();
			}
		}
	}

	public void FadeOut(float duration) {
		fadeDuration = duration;
		fadeTime = 0f;
		fadeStartVolume = _audioSource.volume;
		isFading = true;
	}
}
