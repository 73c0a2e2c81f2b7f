// Stand-in for the Unity engine: what would be drawn (texts, sprites, the immediate-mode GUI) is kept for the host to print, and PlayerPrefs live in a plain file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
	}

	public class SpriteRenderer : Component {
		public Color color = Color.white;
		public bool enabled = true;
	}

	public class Camera : Behaviour {
		private float orthographicSize = 5f;

		public static Camera main {
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(); }
		}

		// An orthographic camera: the screen's height spans twice orthographicSize, centred on the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float unitsPerPixel = orthographicSize * 2f / Screen.height;
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (position.x - Screen.width * 0.5f) * unitsPerPixel, centre.y + (position.y - Screen.height * 0.5f) * unitsPerPixel, centre.z + position.z);
		}
	}

	public static class GUI {
		// What OnGUI drew this frame, a line a control.
		public static List<string> shown = new List<string>();
		// The host's input, taken by the next OnGUI: text typed into the field, the slider's new value, the caption of a clicked button.
		public static string typedText;
		public static float? sliderValue;
		public static string clickedButton;

		public static void Label(Rect position, string text) {
			shown.Add(text);
		}

		public static string TextField(Rect position, string text) {
			text = typedText ?? text;
			shown.Add("field: " + text);
			return text;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) {
			value = System.Math.Clamp(sliderValue ?? value, leftValue, rightValue);
			shown.Add("slider: " + value.ToString("0.##", CultureInfo.InvariantCulture));
			return value;
		}

		public static bool Button(Rect position, string text) {
			shown.Add("[" + text + "]");
			return text == clickedButton;
		}
	}

	public static class PlayerPrefs {
		private const string path = "PlayerPrefs.txt";

		public static float GetFloat(string key, float defaultValue) {
			string value = GetString(key, null);
			return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value) {
			SetString(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static string GetString(string key, string defaultValue) {
			return Read().TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) {
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(path, prefs.Select(pref => pref.Key + "=" + pref.Value));
		}

		private static Dictionary<string, string> Read() {
			Dictionary<string, string> prefs = new Dictionary<string, string>();
			if (File.Exists(path)) {
				foreach (string line in File.ReadAllLines(path)) {
					int split = line.IndexOf('=');
					prefs[line.Substring(0, split)] = line.Substring(split + 1);
				}
			}
			return prefs;
		}
	}
}
