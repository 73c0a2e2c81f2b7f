/*
 * Tests for the overlay's boss rows, splits, records, total time and GUI, driven through the
 * progress file and the splits files in the working folder. Times are counted in frames at 60 a
 * second, so 690 frames show as 00:11.50.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TrackerTests : SceneTest {

	[Fact]
	public void PastedPathIsRememberedAndF5HidesTheGui() {
		OverlayScene.Build();
		Frames(2);
		// Typed text reaches the path field in the next frame's OnGUI; after rebuilding the scene
		// the path is still there, so it was saved.
		GUI.typedText = magicbox;
		Frames(1);
		ClearScene();
		OverlayScene.Build();
		Frames(2);
		Assert.Equal(magicbox, StateTracker.instance.sourceFilePath);
		Assert.Contains("field: " + magicbox, GUI.shown);

		// F5 hides the GUI and a second F5 brings it back.
		Input.pressedKeys.Add(KeyCode.F5);
		Frames(1);
		Assert.Empty(GUI.shown);
		Input.pressedKeys.Add(KeyCode.F5);
		Frames(1);
		Assert.NotEmpty(GUI.shown);
	}

	[Fact]
	public void RowsShowEachBossCompletedThenStartedThenNotStarted() {
		File.WriteAllText("overallSplits.txt", "1/2/1/600");
		StateTracker tracker = StartOverlay();
		Progress("1/2/1/0/0/10", "2/0/2/0/0/10", "1/0/1/0/0/10");
		Progress("1/2/1/0/1/690", "2/0/2/1/0/150", "1/0/1/0/0/60");
		Frames(1);

		// Completed rows come first, then started, then not started; Second Boss's 690 frames
		// against the 600 in overallSplits.txt give +1.5, in red.
		Assert.Equal(new[] { "Second Boss 00:11.50 +1.5", "Third Boss 00:02.50", "First Boss 00:01.00", "Final Boss --:--.--" }, Rows());
		GameStateHolder[] holders = tracker.stateHolders.ToArray();
		Assert.Equal(holders[1].completeColour, holders[1].timeMesh.color);
		Assert.Equal(Color.red, holders[1].splitsText.color);
		Assert.Equal(holders[2].focusedColour, holders[2].timeMesh.color);
		Assert.Equal(holders[0].activeColour, holders[0].timeMesh.color);
		Assert.Equal(holders[3].inactiveColour, holders[3].timeMesh.color);
	}

	[Fact]
	public void ShortOrUnknownLinesAreSkippedAndABossThatLeavesTheFileIsReset() {
		StartOverlay();
		Progress("1/0/1/1/0/600", "1/2/1/0/0/60");
		Progress("1/0/1/1/0", "9/9/9/0/0/100", "1/2/1/0/0/120");
		Frames(1);

		// Neither the five-field line nor the unknown one shows, and First Boss, missing from this
		// file, is back to --:--.--.
		Assert.Equal(new[] { "Second Boss 00:02.00", "First Boss --:--.--", "Third Boss --:--.--", "Final Boss --:--.--" }, Rows());
		Assert.False(StateTracker.instance.bossStates[0].hasBegun);
	}

	[Fact]
	public void CompletedSplitsAreSavedAndTheRecordIsWrittenOnlyWhenBeaten() {
		File.WriteAllText("allSplitsRecords.txt", "1/0/1/4000");
		StateTracker tracker = StartOverlay();
		Progress("1/0/1/1/0/10");
		Progress("1/0/1/0/1/3000", "1/2/1/0/1/600", "2/0/2/0/1/600", "2/4/1/0/1/600");
		string record = "1/0/1/3000\n1/2/1/600\n2/0/2/600\n2/4/1/600";
		// The completed run is added under the earlier line of allSplitsRecords.txt, and
		// overallSplits.txt, absent before, takes the run.
		Assert.Equal("1/0/1/4000\n" + record, File.ReadAllText("allSplitsRecords.txt"));
		Assert.Equal(record, File.ReadAllText("overallSplits.txt"));

		Progress();
		Progress("1/0/1/1/0/10");
		Progress("1/0/1/0/1/2900", "1/2/1/0/1/700", "2/0/2/0/1/700", "2/4/1/0/1/700");
		Frames(1);
		// This run totals 5000 frames, above the first run's 4800, so overallSplits.txt keeps the
		// first run; against it 2900 is -100 frames, -1.7 in yellow, and 700 frames show as 11.66,
		// cut rather than rounded.
		Assert.Equal(record, File.ReadAllText("overallSplits.txt"));
		Assert.Equal(new[] { "First Boss 00:48.33 -1.7", "Second Boss 00:11.66 +1.7", "Third Boss 00:11.66 +1.7", "Final Boss 00:11.66 +1.7" }, Rows());
		Assert.Equal(Color.yellow, tracker.stateHolders[0].splitsText.color);
		Assert.Equal(Color.red, tracker.stateHolders[1].splitsText.color);
	}

	[Fact]
	public void TotalShowsAgainstTheRecord() {
		StartOverlay();
		GlobalTimeHolder time = Object.FindObjectsOfType<GlobalTimeHolder>()[0];
		Assert.Equal("BEST -:--:--.--", time.bestMesh.text);
		Assert.Equal("---", time.differenceHolder.text);

		File.WriteAllText("overallSplits.txt", "1/0/1/3690\n1/2/1/216000");
		Progress("1/0/1/1/0/10");
		// The record totals 219690 frames, 3661.5 s, shown as 1:01:01.50.
		Assert.Equal("BEST 1:01:01.50", time.bestMesh.text);
		Assert.Equal("---", time.differenceHolder.text);
		Progress("1/0/1/0/1/3600", "1/2/1/1/0/60");
		Assert.Equal("0:01:01.00", time.timeMesh.text);
		// Only the completed boss counts: 3600 against 3690 is -90 frames, -1.5, in green; at 3780
		// it is +90 and red.
		Assert.Equal("-1.5", time.differenceHolder.text);
		Assert.Equal(Color.green, time.differenceHolder.color);
		Progress("1/0/1/0/1/3780", "1/2/1/1/0/60");
		Assert.Equal(Color.red, time.differenceHolder.color);
	}

	[Fact]
	public void VersionIsShownAndTheOverlayScalesToTheScreen() {
		StartOverlay();
		TextMesh version = Object.FindObjectsOfType<VersionText>()[0].text;
		Assert.Equal("Version " + typeof(StateTracker).Assembly.GetName().Version, version.text);
		Assert.Equal(1280f / 720f, Object.FindObjectsOfType<ScaleHolder>()[0].transform.localScale.y);
	}

	[Fact]
	public void HoldingSpaceInDeveloperTestPlaysARun() {
		StateTracker tracker = StartOverlay();
		tracker.DEVELOPER_TEST = true;
		for (int i = 0; i < 3; i++) {
			Input.pressedKeys.Add(KeyCode.Space);
			Frames(1);
		}
		Frames(1);
		Assert.Equal(new[] { "First Boss 05:00.00 NEW", "Second Boss 05:00.00 NEW", "Third Boss 00:00.08", "Final Boss --:--.--" }, Rows());
	}

	/// <summary>
	/// Traced at 60 frames a second: 90 frames give +1.5, 3 frames (0.05 s) give +0.0, 720 frames
	/// are 12 s and drop the decimal, 3900 frames are 65 s shown as +1:05, and no best run gives
	/// NEW.
	/// </summary>
	[Theory]
	[InlineData(0, 100, "NEW")]
	[InlineData(600, 603, "+0.0")]
	[InlineData(600, 597, "-0.0")]
	[InlineData(600, 690, "+1.5")]
	[InlineData(600, 582, "-0.3")]
	[InlineData(600, 720, "+2.0")]
	[InlineData(600, 1320, "+12")]
	[InlineData(600, 4500, "+1:05")]
	[InlineData(4500, 600, "-1:05")]
	public void SplitDifferenceAgainstTheBestRun(int framesInBestRun, int elapsedFrames, string expected) {
		BossState state = new BossState();
		state.framesInBestRun = framesInBestRun;
		state.elapsedFrames = elapsedFrames;
		Assert.Equal(expected, state.SplitDifference());
	}

	/// <summary>
	/// The same formatting for the first boss, but "---" unless it is complete and has a best run;
	/// the overlay is started so that its boss list exists.
	/// </summary>
	[Theory]
	[InlineData(0, 100, false, "---")]
	[InlineData(600, 690, false, "---")]
	[InlineData(600, 597, true, "-0.0")]
	[InlineData(600, 582, true, "-0.3")]
	[InlineData(600, 720, true, "+2.0")]
	[InlineData(600, 1320, true, "+12")]
	[InlineData(4500, 600, true, "-1:05")]
	public void DifferenceWithRecordCountsCompletedBosses(int framesInBestRun, int elapsedFrames, bool isComplete, string expected) {
		StateTracker tracker = StartOverlay();
		tracker.bossStates[0].framesInBestRun = framesInBestRun;
		tracker.bossStates[0].elapsedFrames = elapsedFrames;
		tracker.bossStates[0].isComplete = isComplete;
		Assert.Equal(expected, tracker.GetDifferenceWithRecord());
	}
}
