/*
 * Builds the overlay's objects in code: an event handler, a sound manager, a GameStateHolder
 * template flagged as a prefab, a StateTracker under a Scaler that gets the boss list and that
 * template, a total-time display and a version text. Each display is a child object placed by
 * local x, and the printed screen sorts each row by x. The template is never run itself; only
 * copies made from it with Instantiate are.
 */
using System.Collections.Generic;
using UnityEngine;

// What the overlay's scene holds, built as the engine would load it.
public static class OverlayScene {

	public static void Build() {
		new GameObject("GlobalEventHandler").AddComponent<GlobalEventHandler>();
		new GameObject("SoundManager").AddComponent<SoundManager>();

		GameObject prefab = new GameObject("GameStateHolder");
		// The flag keeps the template and its child parts out of FindObjectsOfType and so out of
		// the frame loop and the printout; Instantiate copies start unflagged and do run.
		prefab.isPrefab = true;
		GameStateHolder holder = prefab.AddComponent<GameStateHolder>();
		// The offsets -3, 0 and 2 put level name, time and splits left to right within one printed
		// row.
		holder.levelNameMesh = Part<TextMesh>(prefab, "LevelName", -3f);
		holder.timeMesh = Part<TextMesh>(prefab, "Time", 0f);
		holder.splitsText = Part<TextMesh>(prefab, "Splits", 2f);
		holder.backingRenderer = Part<SpriteRenderer>(prefab, "Backing", 0f);
		holder.splitsBacking = Part<SpriteRenderer>(prefab, "SplitsBacking", 2f);
		holder.inactiveColour = new Color(0.5f, 0.5f, 0.5f, 1f);
		holder.activeColour = Color.white;
		holder.focusedColour = new Color(0f, 0f, 0f, 1f);
		holder.completeColour = new Color(0f, 0.5f, 1f, 1f);
		holder.gameColours = new List<Color> { new Color(0f, 0f, 0.6f, 1f), new Color(0.6f, 0f, 0f, 1f) };

		// The boss list: name, gameId, zoneId, actId
		GameObject scaler = new GameObject("Scaler");
		scaler.AddComponent<ScaleHolder>();
		GameObject trackerObject = new GameObject("StateTracker");
		// Any scale set on Scaler multiplies into the world positions of the tracker and
		// everything under it.
		trackerObject.transform.parent = scaler.transform;
		StateTracker tracker = trackerObject.AddComponent<StateTracker>();
		tracker.bossStates = new List<BossState> {
			Boss("First Boss", 1, 0, 1),
			Boss("Second Boss", 1, 2, 1),
			Boss("Third Boss", 2, 0, 2),
			Boss("Final Boss", 2, 4, 1)
		};
		tracker.lineHeight = 0.5f;
		tracker.gameStateHolderPrefab = prefab.transform;

		GameObject timeObject = new GameObject("GlobalTimeHolder");
		timeObject.transform.localPosition = new Vector3(0f, -4f, 0f);
		GlobalTimeHolder timeHolder = timeObject.AddComponent<GlobalTimeHolder>();
		timeHolder.timeMesh = Part<TextMesh>(timeObject, "Total", -3f);
		timeHolder.bestMesh = Part<TextMesh>(timeObject, "Best", 0f);
		timeHolder.differenceHolder = Part<TextMesh>(timeObject, "Difference", 3f);

		GameObject versionObject = new GameObject("Version");
		versionObject.transform.localPosition = new Vector3(0f, -5f, 0f);
		// AddComponent<VersionText>() is evaluated before the right-hand side, so any Awake on
		// VersionText runs while its text is still unset.
		versionObject.AddComponent<VersionText>().text = versionObject.AddComponent<TextMesh>();
	}

	/// <summary>
	/// Makes a named child of parent at local x and returns the component added to it; new()
	/// matches AddComponent's own constraint.
	/// </summary>
	private static T Part<T>(GameObject parent, string name, float x) where T : Component, new() {
		GameObject part = new GameObject(name);
		part.transform.parent = parent.transform;
		part.transform.localPosition = new Vector3(x, 0f, 0f);
		return part.AddComponent<T>();
	}

	private static BossState Boss(string name, int gameId, int zoneId, int actId) {
		BossState state = new BossState();
		state.name = name;
		state.gameId = gameId;
		state.zoneId = zoneId;
		state.actId = actId;
		return state;
	}
}
