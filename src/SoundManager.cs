using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager instance;

	void Awake() {
		instance = this;
	}

	// Plays the clip on a new child object and returns its holder; randomisePitch varies the pitch by up to a tenth either way
	public SoundHolder PlaySound(AudioClip clip, float volume, float pitch, bool randomisePitch, bool loop) {
		GameObject soundObject = new GameObject("Sound");
		soundObject.transform.parent = transform;
		AudioSource source = soundObject.AddComponent<AudioSource>();
		SoundHolder holder = soundObject.AddComponent<SoundHolder>();

		source.clip = clip;
		source.volume = volume;
		source.pitch = randomisePitch ? pitch * (0.9f + Random.value * 0.2f) : pitch;
		source.loop = loop;
		source.Play();

		return holder;
	}
}
