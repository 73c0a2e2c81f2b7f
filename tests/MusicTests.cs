/*
 * Tests for the overlay's music: each starts with a music folder of four stub files, three at the
 * top and one in sub, then reads back the loaded clips, the GUI and the AudioSource of the active
 * music holder. Progress writes the game's progress file and runs one frame, so each call is one
 * step the overlay reacts to.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MusicTests : SceneTest {

	public MusicTests() {
		Directory.CreateDirectory("music/sub");
		foreach (string track in new[] { "music/a.mp3", "music/b.mp3", "music/victory.mp3", "music/sub/c.mp3" }) {
			File.WriteAllText(track, "mp3");
		}
	}

	private static AudioSource Playing() {
		return StateTracker.instance.activeMusicHolder._audioSource;
	}

	[Fact]
	public void BundlesComeFromTheMusicFolderAndAClickSelectsOne() {
		StateTracker tracker = StartOverlay();
		// victory.mp3 is kept apart as the ending clip, so only a and b are track clips; sub has
		// no such file, so its ending clip has an empty name.
		Assert.Equal(new[] { "root folder", "music/sub" }, tracker.musicBundles.Select(bundle => bundle.name));
		Assert.Equal(new[] { "a.mp3", "b.mp3" }, tracker.audioClips.Select(clip => clip.name).OrderBy(name => name));
		Assert.Equal("victory.mp3", tracker.endingClip.name);
		Assert.Contains("SELECTED: root folder", GUI.shown);

		GUI.clickedButton = "sub";
		Frames(2);
		Assert.Contains("SELECTED: sub", GUI.shown);
		Assert.Equal("c.mp3", tracker.audioClips.Single().name);
		Assert.Equal("", tracker.endingClip.name);

		File.WriteAllText("music/d.mp3", "mp3");
		GUI.clickedButton = "Reload music";
		Frames(2);
		Assert.Equal(3, tracker.audioClips.Count);
	}

	[Fact]
	public void VolumeIsKeptAndAppliedToThePlayingTrack() {
		StartOverlay();
		GUI.sliderValue = 0.25f;
		Frames(1);
		// ClearScene empties the scene but keeps the working folder's files, so the 25% shown
		// after rebuilding comes from the saved prefs file.
		ClearScene();
		StartOverlay();
		Assert.Contains("Music Volume: 25%", GUI.shown);

		Progress("!!1/0/0/1/0", "1/0/1/1/0/10");
		Progress("!!1/0/0/2/0", "1/0/1/1/0/20");
		Assert.Equal(0.25f, Playing().volume);
		Assert.True(Playing().isPlaying);
	}

	[Fact]
	public void TheFocusedBossKeepsItsTrackWhichPausesWhenTheGameStopsAsking() {
		StateTracker tracker = StartOverlay();
		Progress("!!1/0/0/1/0", "1/0/1/1/0/10");
		AudioClip clip = Playing().clip;
		Assert.Same(tracker.bossStates[0].audioClip.clip, clip);

		Progress("!!0/0/0/2/0", "1/0/1/1/0/20");
		Assert.False(Playing().isPlaying);
		Progress("!!1/0/0/3/0", "1/0/1/1/0/30");
		Assert.True(Playing().isPlaying);
		Assert.Same(clip, Playing().clip);

		// The track keeps playing for 59 frames after the last line and is paused by the 60th.
		Frames(59);
		Assert.True(Playing().isPlaying);
		Frames(1);
		Assert.False(Playing().isPlaying);
	}

	[Fact]
	public void LoadingAStageOrCompletingTheRushBumpsTheTrackAndADeathFadesItOut() {
		StateTracker tracker = StartOverlay();
		Progress("!!1/0/0/1/0", "1/0/1/1/0/10");
		SoundHolder first = tracker.activeMusicHolder;
		Progress("!!1/5/0/2/0", "1/0/1/1/0/20");
		Assert.Same(first, tracker.activeMusicHolder);
		Progress("!!1/128/0/3/0", "1/0/1/1/0/30");
		// The old holder reads as destroyed yet still holds its source, whose clip the new holder
		// plays.
		Assert.True(first == null);
		Assert.Same(first._audioSource.clip, Playing().clip);

		Progress("!!1/128/0/4/1", "1/0/1/0/1/40");
		Assert.Equal("victory", Playing().clip.name);

		SoundHolder dying = tracker.activeMusicHolder;
		float volume = Playing().volume;
		Progress("!!1/128/1/5/1", "1/0/1/0/1/40");
		Frames(59);
		// 59 frames into the fade the volume is near half; by 121 frames the holder is gone with
		// its volume at 0.
		Assert.InRange(dying._audioSource.volume, volume * 0.45f, volume * 0.55f);
		Frames(62);
		Assert.True(dying == null);
		Assert.Equal(0f, dying._audioSource.volume);
	}

	[Fact]
	public void ATrackGoesToABossThatHoldsNoneElseToTheLeastUsed() {
		StateTracker tracker = StartOverlay();
		List<AudioClipListing> clips = tracker.audioClips;
		tracker.bossStates[0].audioClip = clips[0];
		tracker.bossStates[1].audioClip = clips[0];
		// Two bosses hold clips[0] and none holds clips[1], so clips[1] is inactive; at 2 uses to
		// 1 it is also least used, and at 2 to 2 both are.
		Assert.Equal(new[] { clips[1] }, tracker.GetInactiveAudioClips(clips));

		tracker.bossStates[2].audioClip = clips[1];
		Assert.Equal(new[] { clips[1] }, tracker.GetLeastUsedAudioClips(clips));
		tracker.bossStates[3].audioClip = clips[1];
		Assert.Equal(clips, tracker.GetLeastUsedAudioClips(clips));
		Assert.Empty(tracker.GetInactiveAudioClips(clips));
	}

	[Fact]
	public void WithNoMusicFolderTheReloadButtonShowsAndAskingForMusicBreaksNothing() {
		Directory.Delete("music", true);
		StartOverlay();
		Assert.Contains("[Reload music]", GUI.shown);

		Progress("!!1/0/0/1/0", "1/0/1/1/0/10");
		Input.pressedKeys.Add(KeyCode.F5);
		Frames(1);
		Assert.Empty(GUI.shown);
	}

	[Fact]
	public void AFileThatCannotBeReadGivesNoClip() {
		File.CreateSymbolicLink("music/broken.mp3", "nowhere.mp3");
		StateTracker tracker = StartOverlay();
		Assert.Null(tracker.audioClips.Single(clip => clip.name == "broken.mp3").clip);
		Assert.NotNull(tracker.audioClips.Single(clip => clip.name == "a.mp3").clip);
	}
}
