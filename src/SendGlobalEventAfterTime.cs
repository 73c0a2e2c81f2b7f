using UnityEngine;

public class SendGlobalEventAfterTime : MonoBehaviour {
	public float duration = 1;
	public string eventId;

	private float liveTime;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		liveTime += Time.deltaTime;
		if (liveTime >= duration) {
			// Resetting and disabling lets a later re-enable start a fresh countdown.
			liveTime = 0f;
			enabled = false;
			// OnEvent dispatches immediately rather than queueing.
			GlobalEventHandler.instance.OnEvent (eventId);
		}
	}
}
