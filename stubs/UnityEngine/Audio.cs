// Stand-in for the Unity engine: audio clips and sources keep their state for the host to print (nothing is heard), and a web request reads a local file (nothing is decoded).
using System;
using System.IO;

namespace UnityEngine {
	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool isPlaying;

		public void Play() {
			isPlaying = true;
		}

		public void Pause() {
			isPlaying = false;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public enum AudioType {
		MPEG
	}
}

namespace UnityEngine.Networking {
	public class UnityWebRequest : IDisposable {
		internal string url;
		public bool isDone;
		public bool isNetworkError;
		public bool isHttpError;
		public string error;

		public UnityWebRequest(string url) {
			this.url = url;
		}

		public void SendWebRequest() {
			try {
				File.ReadAllBytes(url);
			} catch (Exception e) {
				isNetworkError = true;
				error = e.Message;
			}
			isDone = true;
		}

		public void Dispose() {
		}
	}

	public static class UnityWebRequestMultimedia {
		public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) {
			return new UnityWebRequest(uri);
		}
	}

	public static class DownloadHandlerAudioClip {
		public static AudioClip GetContent(UnityWebRequest www) {
			AudioClip clip = new AudioClip();
			clip.name = Path.GetFileNameWithoutExtension(www.url);
			return clip;
		}
	}
}
