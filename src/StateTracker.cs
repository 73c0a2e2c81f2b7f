/*
 * Tracks a boss-rush run by reading a progress text file in a player-chosen folder each frame. It
 * updates the boss states, orders their on-screen rows and compares times against saved split
 * files. It also loads mp3 files from a "music" folder into bundles, then picks, plays, pauses,
 * fades or swaps a clip using music flags read from the same file. Start restores prefs, loads
 * both split files, builds one row per boss and begins the async music load. Update then reads the
 * file (or runs a developer simulation), lays out rows and drives the music holder. Each completed
 * split is appended to one file, and the full run overwrites another when its total beats the
 * stored best.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

public class StateTracker : AGABehaviour {
	/// <summary>
	/// Set in Awake, so it refers to whichever tracker ran Awake last.
	/// </summary>
	public static StateTracker instance;
	public List<BossState> bossStates;
	/// <summary>
	/// Folder holding __bossRushProgress.txt; restored in Start and saved to PlayerPrefs by OnGUI
	/// on every edit.
	/// </summary>
	public string sourceFilePath = "";
	/// <summary>
	/// Row spacing in local units, also used to clamp how far the row stack can scroll.
	/// </summary>
	public float lineHeight = 1f;
	public List<GameStateHolder> stateHolders = new List<GameStateHolder>();
	
	public Transform gameStateHolderPrefab;
	
	/// <summary>
	/// Relative path, so it resolves against the working directory; one
	/// "gameId/zoneId/actId/frames" line per boss from the best full run.
	/// </summary>
	public string bestOverallSplitsPath = "overallSplits.txt";
	/// <summary>
	/// Every completed split ever recorded, appended one line at a time; best splits are the
	/// minimum per boss.
	/// </summary>
	public string allSplitsRecordsPath = "allSplitsRecords.txt";
	
	public bool hidePath;

	public List<MusicBundleListing> musicBundles = new List<MusicBundleListing>();
	/// <summary>
	/// Stored as given, while SelectMusicBundleAtIndex reads the list with index modulo the bundle
	/// count.
	/// </summary>
	public int selectedMusicBundle = 0;
	
	/// <summary>
	/// Shares the selected bundle's list object rather than copying it, so clearing it also empties
	/// that bundle's list.
	/// </summary>
	public List<AudioClipListing> audioClips = new List<AudioClipListing>();

	public float musicVolume = 1f;

	public AudioClipListing endingClip = new AudioClipListing();
	
	/// <summary>
	/// True while LoadAllMusic is running; Update then neither spawns nor plays music, and OnGUI
	/// hides the volume and bundle controls.
	/// </summary>
	public bool isLoadingMusic = false;
	
	private void Awake() {
		instance = this;
	}

	private void Start() {
		// Prefs load first so CheckSourceData has a path. The split files are read before rows
		// exist, and LoadAllMusic returns at its first await, so Start finishes before any clip is
		// loaded.
		musicVolume = PlayerPrefs.GetFloat("musicVolume", musicVolume);
		sourceFilePath = PlayerPrefs.GetString("sourceFilePath", sourceFilePath);
		GetBestSplits();
		GetSplitsFromBestRun();
		GenerateStateHolders();
		
		LoadAllMusic();
	}

	/// <summary>
	/// Returns the existing bundle with that name, or a new one that is not added to musicBundles;
	/// the caller adds it only if it ends up with tracks.
	/// </summary>
	public MusicBundleListing GetMusicBundle(string folderName) {
		foreach (MusicBundleListing listing in musicBundles) {
			if (listing.name == folderName) {
				return listing;
			}
		}

		return new MusicBundleListing() {
			name = folderName
		};
	}

	/// <summary>
	/// Rebuilds every bundle: mp3s directly in "music" form the "root folder" bundle, and each
	/// first-level subdirectory forms a bundle named by its path. Clips load one after another. A
	/// file whose name before its first dot is "victory" in any case, e.g. "Victory.mp3" or
	/// "victory.alt.mp3", becomes the ending clip and is not counted as a track. A bundle with no
	/// other tracks is dropped even if it has a victory clip.
	/// </summary>
	public async void LoadAllMusic() {
		isLoadingMusic = true;
		musicBundles.Clear();
		audioClips.Clear();
		// Blanks the object endingClip currently refers to, which after a selection is that
		// bundle's own ending listing.
		endingClip.name = "";
		endingClip.clip = null;
		
		DirectoryInfo main = new DirectoryInfo("music");
		// With no music folder the lists stay empty, so GetClipForCurrentGame returns null and
		// nothing plays.
		if (!main.Exists) {
			isLoadingMusic = false;
			return;
		}
		MusicBundleListing rootListing = GetMusicBundle("root folder");
		FileInfo[] mainFiles = main.GetFiles("*.mp3");
		foreach (FileInfo file in mainFiles) {
			AudioClipListing listing = new AudioClipListing();
			listing.name = file.Name;
			listing.path = file.FullName;
			listing.clip = await LoadAudioClip(listing.path);
			if (file.Name.Split(".")[0].ToLower() == "victory") {
				rootListing.endingClip = listing;
			} else {
				Debug.Log("adding root clip: " + listing.name);
				rootListing.AddClip(listing);
			}
		}

		if (rootListing.TrackCount() > 0) {
			musicBundles.Add(rootListing);
		}

		string[] subs = Directory.GetDirectories("music");
		foreach (string subDir in subs) {
			Debug.Log("checking subdirectory " + subDir);
			MusicBundleListing musicBundle = GetMusicBundle(subDir);
			DirectoryInfo subDirectory = new DirectoryInfo(subDir);
			FileInfo[] subFiles = subDirectory.GetFiles("*.mp3");
			foreach (FileInfo file in subFiles) {
				AudioClipListing listing = new AudioClipListing();
				listing.name = file.Name;
				listing.path = file.FullName;
				listing.clip = await LoadAudioClip(listing.path);
				if (file.Name.Split(".")[0].ToLower() == "victory") {
					musicBundle.endingClip = listing;
				} else {
					Debug.Log("adding clip for " + subDir + ": " + listing.name);
					musicBundle.AddClip(listing);
				}
			}

			if (musicBundle.TrackCount() > 0) {
				musicBundles.Add(musicBundle);
			}
		}
		
		// The first bundle is selected after a reload; with none, SelectMusicBundleAtIndex is
		// skipped because index % 0 would throw.
		if (musicBundles.Count > 0) {
			SelectMusicBundleAtIndex(0);
		}

		isLoadingMusic = false;
	}

	/// <summary>
	/// Needs a non-empty musicBundles. Clips already assigned to boss states are kept, so only
	/// bosses without a clip draw from the new bundle.
	/// </summary>
	public void SelectMusicBundleAtIndex(int index) {
		selectedMusicBundle = index;
		MusicBundleListing bundle = musicBundles[index % musicBundles.Count];

		audioClips = bundle.audioClips;
		endingClip = bundle.endingClip;
	}

	/// <summary>
	/// Loads a local file through UnityWebRequest, polling every 5 ms until done. Errors are logged
	/// and null is returned, and the caller still stores that null clip in its listing.
	/// </summary>
	private async Task<AudioClip> LoadAudioClip(string path) {
		AudioClip clip = null;
		using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(path, AudioType.MPEG)) {
			uwr.SendWebRequest();
				
			// wrap tasks in try/catch, otherwise it'll fail silently
			try {
				while (!uwr.isDone) {
					await Task.Delay(5);
				}

				if (uwr.isNetworkError || uwr.isHttpError) {
					Debug.Log($"{uwr.error}");
				} else {
					clip = DownloadHandlerAudioClip.GetContent(uwr);
				}
			} catch (Exception err) {
				Debug.Log($"{err.Message}, {err.StackTrace}");
			}
		}

		return clip;
	}

	/// <summary>
	/// Sums every boss, complete or not.
	/// </summary>
	public int GetTotalElapsedFrames() {
		int total = 0;
		foreach (BossState state in bossStates) {
			total += state.elapsedFrames;
		}

		return total;
	}

	/// <summary>
	/// When true, Update skips reading the progress file and holding Space simulates progress
	/// instead.
	/// </summary>
	public bool DEVELOPER_TEST = false;
	private void Update() {
		if (DEVELOPER_TEST) {
			// Each frame Space is held, the first started and unfinished boss is completed at
			// 5*60*60 = 18000 frames, and the next unstarted boss after it gets 5 frames. If none
			// was in progress, the first incomplete boss starts at 5.
			if (Input.GetKey(KeyCode.Space)) {
				bool firstGoneFullNow = false;
				bool addedToAny = false;
				foreach (BossState state in bossStates) {
					if (firstGoneFullNow) {
						if (state.elapsedFrames == 0) {
							state.elapsedFrames = 5;
							break;
						}
					} else {
						if (state.elapsedFrames > 0 && !state.isComplete) {
							state.isComplete = true;
							state.elapsedFrames = 5 * 60 * 60;
							firstGoneFullNow = true;
							addedToAny = true;
						}
					}
				}

				if (!addedToAny) {
					foreach (BossState state in bossStates) {
						if (!state.isComplete) {
							state.elapsedFrames = 5;
							break;
						}
					}
				}
			}
		} else {
			CheckSourceData();
		}

		// Rows are ordered completed bosses by completedIndex, then started bosses by
		// spawnedIndex, then untouched bosses in list order; each row sits lineHeight below the
		// previous.
		List<GameStateHolder> completedStateHolders = new List<GameStateHolder>();
		List<GameStateHolder> startedStateHolders = new List<GameStateHolder>();
		List<GameStateHolder> notOrderableStateHolders = new List<GameStateHolder>();
		foreach (GameStateHolder stateHolder in stateHolders) {
			if (stateHolder.bossState.isComplete) {
				completedStateHolders.Add(stateHolder);
			} else if (stateHolder.bossState.elapsedFrames > 0) {
				startedStateHolders.Add(stateHolder);
			} else {
				notOrderableStateHolders.Add(stateHolder);
			}
		}

		completedStateHolders.Sort((a, b) => a.bossState.completedIndex.CompareTo(b.bossState.completedIndex));
		startedStateHolders.Sort((a, b) => a.bossState.spawnedIndex.CompareTo(b.bossState.spawnedIndex));

		List<GameStateHolder> finalList = new List<GameStateHolder>();
		foreach (GameStateHolder holder in completedStateHolders) {
			finalList.Add(holder);
		}

		foreach (GameStateHolder holder in startedStateHolders) {
			finalList.Add(holder);
		}

		foreach (GameStateHolder holder in notOrderableStateHolders) {
			finalList.Add(holder);
		}
		for (int i = 0; i < finalList.Count; i++) {
			finalList[i].GetTransform().localPosition = new Vector3(0, -i * lineHeight, 0);
		}
		
		// The stack is raised by the height of the completed rows, then clamped to the view. With
		// lineHeight 1 and scale 1, 3 of 5 rows complete gives topPos 3, which is below minPos
		// 4.5, so it becomes 4.5. With 6 of 8 complete, the bottom is 6-8 = -2, above maxPos -3,
		// so it becomes -3+8 = 5.
		float topPos = completedStateHolders.Count * lineHeight * GetTransform().localScale.y;
		float bottomPos = finalList.Count * lineHeight * GetTransform().localScale.y;
		
		GetTransform().localPosition = new Vector3(0, topPos, 0);

		float minPos = 5f - (lineHeight * 0.5f);
		float maxPos = (-3.5f) + (lineHeight * 0.5f);

		float thisPos = GetTransform().localPosition.y;
		float thisPosBottom = thisPos - bottomPos;

		if (thisPos < minPos) {
			GetTransform().localPosition = new Vector3(0, minPos, 0);
		} else if (thisPosBottom > maxPos) {
			GetTransform().localPosition = new Vector3(0, maxPos + bottomPos, 0);
		}
		
		// MUSIC
		int checkNumber = musicOutputState.updateCheckNumber;
		if (checkNumber != lastCheckNum) {
			lastCheckNum = checkNumber;
			consecutiveSkippedFrames = 0;
		} else {
			consecutiveSkippedFrames++;
		}
		
		// UpdateMusic runs only in this branch, so fade or bump flags raised while paused wait
		// until the feed is live again.
		if (consecutiveSkippedFrames < 60 && !isLoadingMusic && musicOutputState.shouldUseExternalMusic) {
			if (activeMusicHolder != null) {
				if (!activeMusicHolder._audioSource.isPlaying) {
					activeMusicHolder._audioSource.Play();
				}
				activeMusicHolder._audioSource.volume = musicVolume;
			} else {
				SpawnMusicHolder();
			}
			UpdateMusic();
		} else {
			if (activeMusicHolder != null) {
				if (activeMusicHolder._audioSource.isPlaying) {
					activeMusicHolder._audioSource.Pause();
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.F5)) {
			hidePath = !hidePath;
		}
	}

	/// <summary>
	/// Returns the ending clip once the rush is complete and a victory clip exists. Otherwise the
	/// focused boss keeps any clip it already has. If it has none, a random clip is drawn from
	/// those not held by any boss, narrowed to the least used, and stored on the boss so later
	/// spawns replay it. Returns null without a focused boss or clips.
	/// </summary>
	private AudioClipListing GetClipForCurrentGame() {
		if (musicOutputState.rushIsComplete && endingClip.name.Length > 0) {
			return endingClip;
		}
		
		BossState state = GetFocusedState();
		if (state != null) {
			if (state.audioClip.name.Length > 0) {
				return state.audioClip;
			}

			if (audioClips.Count == 0) {
				return null;
			}

			string debugTxt = "";
			
			List<AudioClipListing> candidateClips = audioClips;
			debugTxt += "candidateClips: " + candidateClips.Count.ToString() + "\n";
			List<AudioClipListing> inactiveClips = GetInactiveAudioClips(candidateClips);
			debugTxt += "inactiveClips: " + inactiveClips.Count.ToString() + "\n";
			if (inactiveClips.Count > 0) {
				candidateClips = inactiveClips;
			}

			debugTxt += "candidateClips: " + candidateClips.Count.ToString() + "\n";
			// This only narrows when every clip is already in use, e.g. A held by two bosses and B
			// by one leaves just B.
			List<AudioClipListing> leastUsedClips = GetLeastUsedAudioClips(candidateClips);
			if (leastUsedClips.Count > 0) {
				candidateClips = leastUsedClips;
			}
			
			debugTxt += "least used clips: " + candidateClips.Count.ToString() + "\n";
			// The integer Random.Range excludes its upper bound, so every index in the list can be
			// picked.
			AudioClipListing returnClip = candidateClips[Random.Range(0, candidateClips.Count)];
			Debug.Log(debugTxt);
			state.audioClip = returnClip;
			return state.audioClip;
		}
		
		return null;
	}

	/// <summary>
	/// Assignment is marked by a non-empty name. Contains compares references, since
	/// AudioClipListing does not override Equals.
	/// </summary>
	public List<AudioClipListing> GetInactiveAudioClips(List<AudioClipListing> sourceList) {
		List<AudioClipListing> activeClips = new List<AudioClipListing>();
		foreach (BossState state in bossStates) {
			if (state.audioClip.name.Length > 0) {
				activeClips.Add(state.audioClip);
			}
		}
		
		List<AudioClipListing> countList = new List<AudioClipListing>();
		foreach (AudioClipListing sourceListing in sourceList) {
			if (!activeClips.Contains(sourceListing)) {
				countList.Add(sourceListing);
			}
		}

		return countList;
	}

	public List<AudioClipListing> GetLeastUsedAudioClips(List<AudioClipListing> sourceList) {
		List<AudioClipListing> leastUsedClips = new List<AudioClipListing>();
		// Starts above any realistic count; for use counts [2,1,1] the result is the last two
		// clips at count 1.
		int leastUsedCount = 10000;
		foreach (AudioClipListing sourceListing in sourceList) {
			int useCount = 0;
			foreach (BossState state in bossStates) {
				if (state.audioClip == sourceListing) {
					useCount++;
				}
			}

			if (useCount < leastUsedCount) {
				leastUsedCount = useCount;
				leastUsedClips.Clear();
			}

			if (useCount == leastUsedCount) {
				leastUsedClips.Add(sourceListing);
			}
		}
		
		Debug.Log("GetLeastUsedAudioClips: " + leastUsedClips.Count.ToString() + " at count " + leastUsedCount);
		return leastUsedClips;
	}

	public MusicOutputState musicOutputState = new MusicOutputState();

	public SoundHolder activeMusicHolder;
	

	/// <summary>
	/// Consumes the one-shot flags from CompareMusicOutputState. A fade destroys the holder after 2
	/// s, and a bump destroys it at once and spawns a new clip. Both flags are cleared at the end
	/// so each event acts once.
	/// </summary>
	private void UpdateMusic() {
		if (musicOutputState.shouldUseExternalMusic) {
			// Check fade out
			if (activeMusicHolder != null) {
				if (musicOutputState.shouldFadeOut) {
					activeMusicHolder.FadeOut(2f);
					Destroy(activeMusicHolder.gameObject, 2f);
				}
				if (musicOutputState.shouldBumpTrack) {
					Destroy(activeMusicHolder.gameObject);
				}
			}

			if (musicOutputState.shouldBumpTrack) {
				SpawnMusicHolder();
			}
		} else { // We are not using external music right now
			if (activeMusicHolder != null) {
				activeMusicHolder.FadeOut(0.5f);
				Destroy(activeMusicHolder.gameObject, 0.5f);

				activeMusicHolder = null;
			}
		}
		
		musicOutputState.shouldFadeOut = false;
		musicOutputState.shouldBumpTrack = false;
	}

	/// <summary>
	/// With no clip available, activeMusicHolder is left as it was.
	/// </summary>
	private void SpawnMusicHolder() {
		AudioClipListing listing = GetClipForCurrentGame();
		if (listing != null) {
			activeMusicHolder = SoundManager.instance.PlaySound(listing.clip, 1f, 1f, false, true);
		}
	}

	/// <summary>
	/// Immediate-mode GUI redrawn every frame: the path field sits at the bottom, the volume slider
	/// is shown as a percentage, and bundles are listed 40 px apart from 40 px down. The selected
	/// bundle is a label rather than a button.
	/// </summary>
	private void OnGUI() {
		if (hidePath) {
			return;
		}
		
		const int rowSpacing = 40;
		const int rowHeight = 30;
		const int margin = 40;
		GUI.Label(new Rect(0, Screen.height - margin, Screen.width, 20),
			"Paste the path to your _magicbox folder below [Press F5 to hide this]");
		
		string sourcePath = GUI.TextField(new Rect(0, Screen.height - 20, Screen.width, 20), sourceFilePath);
		if (sourcePath != sourceFilePath) {
			sourceFilePath = sourcePath;
			PlayerPrefs.SetString("sourceFilePath", sourceFilePath);
		}

		if (isLoadingMusic) {
			GUI.Label(new Rect(0, 0, 200, 20), "Loading music");
		} else {
			float oldVol = musicVolume;
			musicVolume = GUI.HorizontalSlider(new Rect(5, 5, Screen.width - 200 - 10, 20), musicVolume, 0, 1);

			int volP = Mathf.RoundToInt(musicVolume * 100);
			GUI.Label(new Rect(Screen.width - 200, 0, 200, 20), "Music Volume: " + volP + "%");
			if (musicVolume != oldVol) {
				PlayerPrefs.SetFloat("musicVolume", musicVolume);
			}
		
			for (int i = 0; i < musicBundles.Count; i++) {
				// Strips a "music/" prefix that subdirectory bundle names carry when the path uses
				// a forward slash.
				string bundleName = musicBundles[i].name.Replace("music/", "");
				if (i == selectedMusicBundle) {
					GUI.Label(new Rect(0, margin + rowSpacing * i, Screen.width * 0.25f, rowHeight),
						"SELECTED: " + bundleName
					);
					} else {
					if (GUI.Button(new Rect(0, margin + rowSpacing * i, Screen.width * 0.25f, rowHeight),
						    bundleName
					    )) {
						SelectMusicBundleAtIndex(i);
					}
				}
			}

			if (GUI.Button(new Rect(Screen.width * 0.5f, margin, Screen.width * 0.25f, rowHeight), "Reload music")) {
				// Starts a fresh async reload; isLoadingMusic hides this button until it finishes.
				LoadAllMusic();
			}
		}
	}

	// This returns the first game that is focused and not yet complete
	private BossState GetFocusedState() {
		// When several bosses are focused, list order decides.
		foreach (BossState state in bossStates) {
			if (state.isFocused && !state.isComplete) {
				return state;
			}
		}
		
		return null;
	}

	// Looks at the _magicbox directory in the folder supplied by the player, and reads updated times from the game states stored there
	private void CheckSourceData() {
		try {
			// Lines starting "!!" carry the music flags
			// "external/loadState/deathCount/checkNumber/complete", with "1" meaning true. Other
			// lines are "gameId/zoneId/actId/focused/complete/frames". Any exception is swallowed,
			// so lines before a bad one still apply but the reset loop below is skipped that
			// frame.
			string path = Path.Combine(sourceFilePath, "__bossRushProgress.txt");
			if (File.Exists(path)) {
				string[] lines = File.ReadAllLines(path);
				List<BossState> statesFound = new List<BossState>();
				foreach (string line in lines) {
					if (line.Trim().StartsWith("!!")) {
						string[] info = line.Trim().Substring(2).Split("/");
						if (info.Length >= 5) {
							MusicOutputState state = new MusicOutputState();
							state.shouldUseExternalMusic = info[0] == "1";
							state.loadState = int.Parse(info[1]);
							state.deathCount = int.Parse(info[2]);
							state.updateCheckNumber = int.Parse(info[3]);
							state.rushIsComplete = info[4] == "1";
							CompareMusicOutputState(state);
						}
					} else {
						BossState state = BossStateFromString(line.Trim());
						// RemoveEmptyEntries drops empty fields, so doubled slashes do not shift
						// the indices read below.
						string[] info = line.Trim().Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
						if (info.Length >= 6 && state != null) {
							bool priorCompleteState = state.isComplete;
							state.isFocused = info[3] == "1";
							state.isComplete = info[4] == "1";
							state.elapsedFrames = int.Parse(info[5]);
							// Runs the first time a boss shows time. spawnedIndex is the number
							// already begun, 0 for the first, and the first boss of a run reloads
							// both record files so it compares against what the previous run
							// saved.
							if (state.elapsedFrames > 0 && !state.hasBegun) {
								state.spawnedIndex = ActiveStatesCount();
								state.hasBegun = true;
								if (CompletedStatesCount() == 0) {
									// First split - reload best
									GetBestSplits();
									GetSplitsFromBestRun();
								}
							}
							// Because isComplete is already set, the count includes this boss, so
							// the first completion gets index 1.
							if (state.isComplete && !priorCompleteState) {
								state.completedIndex = CompletedStatesCount();
								SaveSplit(state);

								if (CompletedStatesCount() == bossStates.Count) {
									CheckForBeatenRecord();
								}
							}
							statesFound.Add(state);
						}
					}
				}
				
				// Bosses missing from the file are reset to unstarted; their spawn and completion
				// indices are overwritten when they next begin or finish.
				foreach (BossState state in bossStates) {
					if (!statesFound.Contains(state)) {
						state.elapsedFrames = 0;
						state.isComplete = false;
						state.isFocused = false;
						state.hasBegun = false;
					}
				}
			}
		} catch {}
	}

	/// <summary>
	/// Overwrites the file with each boss's current elapsedFrames, joined by "\n" with no trailing
	/// newline.
	/// </summary>
	private void SaveElapsedAsRecord() {
		if (!File.Exists(bestOverallSplitsPath)) {
			File.CreateText(bestOverallSplitsPath).Dispose();
		}

		string txtToWrite = "";
		foreach (BossState state in bossStates) {
			if (txtToWrite.Length > 0) {
				txtToWrite += "\n";
			}
			txtToWrite += state.gameId + "/" + state.zoneId + "/" + state.actId + "/" + state.elapsedFrames;
		}
		File.WriteAllText(bestOverallSplitsPath, txtToWrite);
	}

	/// <summary>
	/// A stored total of 0 means no best run yet, so the first finished run is always saved;
	/// framesInBestRun is refreshed only when the next run starts.
	/// </summary>
	private void CheckForBeatenRecord() {
		int thisRunTotal = GetTotalElapsedFrames();
		int bestTotal = GetBestElapsedFrames();
		if (bestTotal > thisRunTotal || bestTotal == 0) {
			SaveElapsedAsRecord();
		}
	}

	public int GetBestElapsedFrames() {
		int total = 0;
		foreach (BossState state in bossStates) {
			total += state.framesInBestRun;
		}

		return total;
	}

	/// <summary>
	/// Creates one row per boss in bossStates order, linking each row to its boss and label.
	/// </summary>
	private void GenerateStateHolders() {
		// Generate display for boss states
		foreach (BossState state in bossStates) {
			GameStateHolder holder = InstantiateChild(gameStateHolderPrefab).GetComponent<GameStateHolder>();
			stateHolders.Add(holder);
			holder.bossState = state;
			holder.levelNameMesh.text = state.name;
		}
	}
	

	/// <summary>
	/// Compares only completed bosses against the best run, at 60 frames per second. 90 frames
	/// gives "+1.5", 120 gives "+2.0" through padding, and -120 gives "-2.0". Under 0.1 s it shows
	/// "±0.0", 900 frames gives "+15", and over 60 s it shows signed minutes and seconds. 597
	/// frames rounds to "10", which pads to "+10." and trims to "+10".
	/// </summary>
	public string GetDifferenceWithRecord() {
		if (GetBestElapsedFrames() == 0 || CompletedStatesCount() == 0) {
			return "---";
		}
		
		int framesBehind = GetFramesBehind();
		float seconds = framesBehind / 60f;
		if (Mathf.Abs(seconds) < 0.1f) {
			if (seconds < 0) {
				return "-0.0";
			}

			return "+0.0";
		}
		if (Mathf.Abs(seconds) < 10) {
			string sec = $"{seconds:0.#}";
			if (!sec.Contains(".")) {
				sec += ".";
			}
		
			if (framesBehind >= 0) {
				sec = "+" + sec;
			}
		
			sec = sec.PadRight("-1.0".Length, '0');
			
			return sec.Trim('.');
		}

		string result = Mathf.RoundToInt(seconds).ToString();
		if (Mathf.Abs(seconds) > 60) {
			result = MathExtra.TimeInMinutesAndSeconds(Mathf.Abs(seconds));
			if (framesBehind < 0) {
				result = "-" + result;
			}
		}
		
		if (framesBehind >= 0) {
			result = "+" + result;
		}


		return result;
	}

	/// <summary>
	/// The trailing slash in the prefix keeps "1/2/1/" from matching a line for act 11; the first
	/// matching boss wins.
	/// </summary>
	public BossState BossStateFromString(string stateDef) {
		foreach (BossState state in bossStates) {
			string headers = state.gameId + "/" + state.zoneId + "/" + state.actId + "/";
			if (stateDef.StartsWith(headers)) {
				return state;
			}
		}

		return null;
	}

	private int ActiveStatesCount() {
		int count = 0;
		foreach (BossState state in bossStates) {
			if (state.hasBegun) {
				count++;
			}
		}

		return count;
	}
	
	private int CompletedStatesCount() {
		int count = 0;
		foreach (BossState state in bossStates) {
			if (state.isComplete) {
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// The leading "\n" leaves a blank first line; it matches no boss, so readers skip it.
	/// </summary>
	public void SaveSplit(BossState bossState) {
		if (!File.Exists(allSplitsRecordsPath)) {
			File.CreateText(allSplitsRecordsPath).Dispose();
		}
		
		File.AppendAllText(allSplitsRecordsPath, "\n" + bossState.gameId + "/" + bossState.zoneId + "/" + bossState.actId + "/" + bossState.elapsedFrames);
	}

	/// <summary>
	/// Keeps the smallest recorded time per boss, with 0 meaning none recorded, so a fresh or empty
	/// file leaves every bestFrames at 0.
	/// </summary>
	public void GetBestSplits() {
		bool fileExists = true;
		if (!File.Exists(allSplitsRecordsPath)) {
			File.CreateText(allSplitsRecordsPath).Dispose();
			fileExists = false;
		}
		foreach (BossState state in bossStates) {
			state.bestFrames = 0;
		}
		
		if (fileExists) {
			foreach (string txtRow in File.ReadLines(allSplitsRecordsPath)) {
				BossState state = BossStateFromString(txtRow);
				string[] info = txtRow.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				if (info.Length >= 4 && state != null) {
					int thisTime = int.Parse(info[3]);
					if (state.bestFrames == 0 || thisTime < state.bestFrames) {
						state.bestFrames = thisTime;
					}
				}
			}
		}
	}

	/// <summary>
	/// Compares against the previous values before overwriting them. A rising death count requests
	/// a fade, a loadState change to 128 or more requests a bump, and a flip of rushIsComplete in
	/// either direction also bumps. The starting loadState of -1 means the first reading of 128 or
	/// more bumps.
	/// </summary>
	public void CompareMusicOutputState(MusicOutputState newState) {
		if (musicOutputState.deathCount < newState.deathCount) {
			// fade out music as the run is over
			musicOutputState.shouldFadeOut = true;
		}
		
		if (musicOutputState.loadState != newState.loadState && newState.loadState >= 128) {
			musicOutputState.shouldBumpTrack = true;
		}
		
		if (musicOutputState.rushIsComplete != newState.rushIsComplete) {
			musicOutputState.shouldBumpTrack = true;
		}
		
		musicOutputState.shouldUseExternalMusic = newState.shouldUseExternalMusic;
		musicOutputState.loadState = newState.loadState;
		musicOutputState.deathCount = newState.deathCount;
		musicOutputState.updateCheckNumber = newState.updateCheckNumber;
		musicOutputState.rushIsComplete = newState.rushIsComplete;
	}
	

	/// <summary>
	/// If a boss appears on several lines, the last one wins.
	/// </summary>
	public void GetSplitsFromBestRun() {
		bool fileExists = true;
		if (!File.Exists(bestOverallSplitsPath)) {
			File.CreateText(bestOverallSplitsPath).Dispose();
			fileExists = false;
		}
		foreach (BossState state in bossStates) {
			state.framesInBestRun = 0;
		}
		
		if (fileExists) {
			foreach (string txtRow in File.ReadLines(bestOverallSplitsPath)) {
				BossState state = BossStateFromString(txtRow);
				string[] info = txtRow.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				if (info.Length >= 4 && state != null) {
					int thisTime = int.Parse(info[3]);
					state.framesInBestRun = thisTime;
				}
			}
		}
	}

	/// <summary>
	/// Positive when the completed splits are slower in total than the same bosses in the best run.
	/// </summary>
	public int GetFramesBehind() {
		int total = 0;
		foreach (BossState state in bossStates) {
			if (state.isComplete) {
				total += state.elapsedFrames;
				total -= state.framesInBestRun;
			}
		}
		
		return total;
	}

	/// <summary>
	/// Watchdog state for the music stall check in Update.
	/// </summary>
	public int lastCheckNum = 0;
	public int consecutiveSkippedFrames = 0;
}

/// <summary>
/// Per-boss run data: bestFrames is the best single split ever recorded, and framesInBestRun is
/// this boss's split in the best full run. An audioClip with an empty name means no clip is
/// assigned.
/// </summary>
[Serializable]
public class BossState {
	public string name;
	public int gameId;
	public int zoneId;
	public int actId;
	public int elapsedFrames = 0;
	public int bestFrames = 0;
	public int framesInBestRun = 0;
	public bool hasBegun = false;
	public bool isFocused = false;
	public bool isComplete = false;
	public int spawnedIndex = 0;
	public int completedIndex = 0;
	public AudioClipListing audioClip = new AudioClipListing();
	public float musicElapsedTime;

	/// <summary>
	/// Positive means slower than the best-run split.
	/// </summary>
	public int ComparisonToSplit() {
		return elapsedFrames - framesInBestRun;
	}

	/// <summary>
	/// Same formatting as GetDifferenceWithRecord for one boss, or "NEW" when the best run has no
	/// time for it.
	/// </summary>
	public string SplitDifference() {
		if (framesInBestRun == 0) {
			return "NEW";
		}
		
		int diff = ComparisonToSplit();
			
		float seconds = diff / 60f;
		if (Mathf.Abs(seconds) < 0.1f) {
			if (seconds < 0) {
				return "-0.0";
			}

			return "+0.0";
		}

		if (Mathf.Abs(seconds) < 10) {
			string sec = $"{seconds:0.#}";
			if (!sec.Contains(".")) {
				sec += ".";
			}
		
			if (diff >= 0) {
				sec = "+" + sec;
			}
		
			sec = sec.PadRight("-1.0".Length, '0');
			
			return sec.Trim('.');
		}
		
		string result = Mathf.RoundToInt(seconds).ToString();
		if (Mathf.Abs(seconds) > 60) {
			result = MathExtra.TimeInMinutesAndSeconds(Mathf.Abs(seconds));
			if (diff < 0) {
				result = "-" + result;
			}
		}
		
		if (diff >= 0) {
			result = "+" + result;
		}

		return result;
	}

	/// <summary>
	/// Red when slower than the best-run split, yellow when faster than the best single split,
	/// otherwise green; with bestFrames 0, elapsedFrames &lt; 0 never holds, so the result is
	/// green.
	/// </summary>
	public Color SplitColour() {
		if (framesInBestRun == 0) {
			return Color.white;
		}

		if (ComparisonToSplit() > 0) {
			return Color.red;
		}

		if (elapsedFrames < bestFrames) {
			return Color.yellow;
		}

		return Color.green;
	}
}

[Serializable]
public class AudioClipListing {
	public AudioClip clip;
	public string name = "";
	public string path = "";
	public bool isFinalFightTheme = false;
	public bool isVictoryTheme = false;
}

/// <summary>
/// The first five fields mirror a "!!" line. The last two are one-shot requests set by
/// CompareMusicOutputState and cleared by UpdateMusic.
/// </summary>
[Serializable]
public class MusicOutputState {
	public bool shouldUseExternalMusic = false;
	public int loadState = -1;
	public int deathCount = 0;
	public int updateCheckNumber = 0;
	public bool rushIsComplete = false;

	public bool shouldBumpTrack = false;
	public bool shouldFadeOut = false;
}

/// <summary>
/// TrackCount excludes the ending clip, which LoadAllMusic stores apart from audioClips.
/// </summary>
[Serializable]
public class MusicBundleListing {
	public string name = "";
	public List<AudioClipListing> audioClips = new List<AudioClipListing>();
	public AudioClipListing endingClip = new AudioClipListing();

	public int TrackCount() {
		return audioClips.Count;
	}

	public void AddClip(AudioClipListing clipListing) {
		audioClips.Add(clipListing);
	}
}
