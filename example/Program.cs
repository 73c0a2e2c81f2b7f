using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

// The host: builds the scene, runs the stand-in engine at 60 frames a second, hands in each line typed as input and prints the screen when it changes.
public static class Program {

	public static void Main() {
		OverlayScene.Build();
		StateTracker.instance.DEVELOPER_TEST = Environment.GetEnvironmentVariable("DEVELOPER_TEST") != null;
		Task<string> nextLine = Task.Run(Console.ReadLine);
		string lastScreen = "";
		while (true) {
			if (nextLine.IsCompleted) {
				string line = nextLine.Result;
				if (line == null || line.Trim() == "quit") {
					break;
				}
				HandIn(line.Trim());
				nextLine = Task.Run(Console.ReadLine);
			}
			PlayerLoop.RunFrame(1f / 60f);
			string screen = DescribeScreen();
			if (screen != lastScreen) {
				Console.WriteLine(screen);
				lastScreen = screen;
			}
			Thread.Sleep(1000 / 60);
		}
	}

	// A key name pressed for one frame, "type TEXT" into the path field, "click CAPTION" on a button, "slide VALUE" on the volume slider
	public static void HandIn(string line) {
		if (line.StartsWith("type ")) {
			GUI.typedText = line.Substring(5);
		} else if (line.StartsWith("click ")) {
			GUI.clickedButton = line.Substring(6);
		} else if (line.StartsWith("slide ") && float.TryParse(line.Substring(6), NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) {
			GUI.sliderValue = value;
		} else if (Enum.TryParse(line, out KeyCode key)) {
			Input.pressedKeys.Add(key);
		} else {
			Console.WriteLine("(not understood: " + line + ")");
		}
	}

	// The texts that show, a row a line from the top, then the GUI and the audio sources
	public static string DescribeScreen() {
		StringBuilder screen = new StringBuilder("==== screen\n");
		var rows = Object.FindObjectsOfType<TextMesh>()
			.Where(mesh => mesh.color.a > 0f)
			.GroupBy(mesh => Mathf.RoundToInt(mesh.transform.position.y * 100f))
			.OrderByDescending(row => row.Key);
		foreach (var row in rows) {
			screen.AppendLine(string.Join("  ", row.OrderBy(mesh => mesh.transform.position.x).Select(mesh => mesh.text + " " + mesh.color)));
		}
		foreach (string control in GUI.shown) {
			screen.AppendLine("gui: " + control);
		}
		foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>()) {
			string clipName = source.clip == null ? "no clip" : source.clip.name;
			screen.AppendLine("audio: " + clipName + ", volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture) + (source.isPlaying ? ", playing" : ", paused"));
		}
		return screen.ToString();
	}
}
