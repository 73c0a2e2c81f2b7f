/*
 * Each frame, renders one boss entry's timer, split text and colours from its BossState. A zero
 * elapsedFrames shows a dashed, inactive entry. Otherwise the entry is styled as complete, focused
 * or active, checked in that order, so a complete boss keeps its complete look even while focused.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameStateHolder : AGABehaviour {

	public List<Color> gameColours = new List<Color>();

	public TextMesh levelNameMesh;
	public TextMesh timeMesh;

	public Color activeColour;
	public Color inactiveColour;
	public Color completeColour;
	public Color focusedColour;
	public BossState bossState;

	public SpriteRenderer backingRenderer;
	public SpriteRenderer splitsBacking;
	public TextMesh splitsText;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (bossState.elapsedFrames > 0) {
			// Frames become seconds at 60 per second; e.g. 150 frames gives 2.5 s, shown as 2
			// whole seconds plus 50 centiseconds.
			float floatTime = bossState.elapsedFrames / 60f;
			int extraCentiseconds = Mathf.FloorToInt (Mathf.Repeat (floatTime, 1f) * 100f);
			// Whole seconds are formatted by MathExtra and zero-padded to at least five
			// characters, then followed by the two-digit centiseconds.
			timeMesh.text = MathExtra.TimeInMinutesAndSeconds (Mathf.Floor (floatTime)).PadLeft (5, '0') + "." + extraCentiseconds.ToString ().PadLeft (2, '0');

			splitsText.text = bossState.SplitDifference ();

			if (bossState.isComplete) {
				// implement appearance modifications
				levelNameMesh.color = completeColour;
				timeMesh.color = completeColour;
				backingRenderer.color = Color.white;
				splitsBacking.enabled = true;
				splitsText.color = bossState.SplitColour ();
			} else if (bossState.isFocused) {
				// implement appearance modification
				levelNameMesh.color = focusedColour;
				timeMesh.color = focusedColour;
				backingRenderer.color = Color.yellow;
				splitsBacking.enabled = false;
				splitsText.color = Color.clear;

				// The split text appears only when ComparisonToSplit exceeds -600 and a best run
				// exists; it is red when the comparison is positive and green otherwise.
				if (bossState.ComparisonToSplit () > -600 && bossState.framesInBestRun > 0) {
					splitsBacking.enabled = true;
					splitsText.color = bossState.ComparisonToSplit () > 0 ? Color.red : Color.green;
				}
			} else {
				// implement appearance modification
				levelNameMesh.color = activeColour;
				timeMesh.color = activeColour;
				// gameColours needs at least one entry; e.g. gameId 5 with three colours picks
				// index 2.
				backingRenderer.color = gameColours [bossState.gameId % gameColours.Count];
				splitsBacking.enabled = false;
				splitsText.color = Color.clear;
			}
		} else {
			timeMesh.text = "--:--.--";
			levelNameMesh.color = inactiveColour;
			timeMesh.color = inactiveColour;
			// The inactive backing is white at 10% opacity.
			backingRenderer.color = new Color (1f, 1f, 1f, 0.1f);
			splitsBacking.enabled = false;
			splitsText.color = Color.clear;
		}

	}
}
