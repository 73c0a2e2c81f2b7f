using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs on an empty stand-in scene in a new working folder, with music/ and a _magicbox folder in it.
public class SceneTest : IDisposable {
	protected string magicbox;
	/// <summary>
	/// Captured at field initialization, before the constructor changes folder, so Dispose can
	/// return here.
	/// </summary>
	private string home = Directory.GetCurrentDirectory();

	public SceneTest() {
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		Directory.CreateDirectory("music");
		magicbox = Directory.CreateDirectory("magicbox").FullName;
	}

	protected StateTracker StartOverlay() {
		OverlayScene.Build();
		Frames(2);
		// Set after the startup frames, so each test reads progress from its own magicbox folder.
		StateTracker.instance.sourceFilePath = magicbox;
		return StateTracker.instance;
	}

	protected static void Frames(int count) {
		for (int i = 0; i < count; i++) {
			PlayerLoop.RunFrame(1f / 60f);
		}
	}

	protected void Progress(params string[] lines) {
		// The whole file is rewritten each time, then one frame lets the tracker read it.
		File.WriteAllLines(Path.Combine(magicbox, "__bossRushProgress.txt"), lines);
		Frames(1);
	}

	// The boss rows from the top: name, time, split (null when hidden)
	protected static List<string> Rows() {
		return StateTracker.instance.stateHolders.OrderByDescending(holder => holder.transform.localPosition.y)
			.Select(holder => holder.levelNameMesh.text + " " + holder.timeMesh.text + (holder.splitsText.color.a > 0f ? " " + holder.splitsText.text : "")).ToList();
	}

	protected static void ClearScene() {
		foreach (GameObject obj in Object.FindObjectsOfType<GameObject>()) {
			Object.Destroy(obj);
		}
		// Unity destroys objects at the end of a frame, so a zero-length frame completes the
		// destruction.
		PlayerLoop.RunFrame(0f);
	}

	public void Dispose() {
		ClearScene();
		// Read before leaving, since the folder can be deleted only after changing away from it.
		string folder = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(home);
		Directory.Delete(folder, true);
	}
}
