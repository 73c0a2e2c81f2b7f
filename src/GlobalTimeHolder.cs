/*
 * Each frame, writes the run's total and best times from StateTracker with hours, minutes, seconds
 * and centiseconds. It colours the record difference red when GetFramesBehind is positive, and
 * green otherwise.
 */
using UnityEngine;

public class GlobalTimeHolder : MonoBehaviour {
	public TextMesh timeMesh;
	public TextMesh bestMesh;
	public TextMesh differenceHolder;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		DrawTimeToMesh(StateTracker.instance.GetTotalElapsedFrames(), timeMesh, "", true);
		DrawTimeToMesh(StateTracker.instance.GetBestElapsedFrames(), bestMesh, "BEST ", false);
		differenceHolder.text = StateTracker.instance.GetDifferenceWithRecord();
		differenceHolder.color = StateTracker.instance.GetFramesBehind () > 0 ? Color.red : Color.green;
	}

	private void DrawTimeToMesh(int frames, TextMesh mesh, string prefix, bool allowZero) {
		// A zero best time shows a dashed placeholder, while the running total still shows zero as
		// a time.
		if (!allowZero && frames == 0) {
			mesh.text = prefix + "-:--:--.--";
		} else {
			float floatTime = frames / 60f;
			int extraCentiseconds = Mathf.FloorToInt (Mathf.Repeat (floatTime, 1f) * 100f);
			mesh.text = prefix + MathExtra.TimeInHoursMinutesAndSeconds (Mathf.Floor (floatTime)) + "." + extraCentiseconds.ToString ().PadLeft (2, '0');
		}
	}
}
