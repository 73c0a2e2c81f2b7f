/*
 * Acts as a central event bus: listeners register their GameObjects, and each fired string is sent
 * to every live listener as an OnGlobalEvent message. Fire delivers at once, while Queue puts a
 * TimedEvent in a buffer that Update merges and counts down by frame time. The first instance to
 * wake becomes the static instance used by Fire and Queue, so it must exist before either is
 * called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One delayed event; liveTime accumulates seconds since it joined the timed list.
/// </summary>
[System.Serializable]
public class TimedEvent {
	public string	eventId;
	public float	delay;
	public float	liveTime;
}

public class GlobalEventHandler : MonoBehaviour
{
	public static GlobalEventHandler instance;
	public bool shouldShowLogs = false;
	public List<GameObject> listeners = new List<GameObject>();
	public List<string> queuedEvents = new List<string>();
	public List<string> queuedEventBuffer = new List<string> ();
	public List<TimedEvent> timedEvents = new List<TimedEvent> ();
	public List<TimedEvent> timedEventBuffer = new List<TimedEvent> ();

	void Awake(){
		if (instance == null) {
			instance = this;
		} else {
			Destroy (gameObject);
		}
	}

	void Update() {
		if (Input.GetKeyDown (KeyCode.F9)) {
			shouldShowLogs = !shouldShowLogs;
		}

		// Add anything that's gotten added to the event buffer
		foreach (string bufferedEvent in queuedEventBuffer) {
			queuedEvents.Add (bufferedEvent);
		}
		queuedEventBuffer.Clear ();

		// Process any queued events on the next frame
		foreach (string queuedEvent in queuedEvents) {
			Fire (queuedEvent);
		}
		queuedEvents.Clear ();

		// Add anything that's gotten added to the timed event buffer
		foreach (TimedEvent timedEventBufferEntry in timedEventBuffer) {
			timedEvents.Add (timedEventBufferEntry);
		}
		timedEventBuffer.Clear ();

		// Process any unfired timed events
		List<TimedEvent> toClear = null;
		foreach (TimedEvent timedEvent in timedEvents) {
			timedEvent.liveTime += Time.deltaTime;
			// A zero delay fires on the first Update after queueing, because buffered entries are
			// merged before this loop runs.
			if (timedEvent.liveTime >= timedEvent.delay){
				Fire (timedEvent.eventId);
				if (toClear == null) {
					toClear = new List<TimedEvent> ();
				}
				toClear.Add (timedEvent);
			}
		}
		// Removal waits until after the loop because removing from a List during its foreach
		// throws.
		if (toClear != null) {
			foreach (TimedEvent clearEvent in toClear) {
				timedEvents.Remove (clearEvent);
			}
		}
	}

	public void AddListener(GameObject obj) {
		if (!listeners.Contains (obj)) {
			listeners.Add (obj);
		}
	}

	public void RemoveListener(GameObject obj) {
		if (listeners.Contains (obj)) {
			listeners.Remove (obj);
		}
	}

	public void OnEvent(string eventId) {
		if (shouldShowLogs) {
			Debug.Log ("GlobalEventHandler sending event: " + eventId);
		}
		// send the event to all of the listening objects
		List<GameObject> toClear = null;
		// Iterates a copy so handlers can add or remove listeners during dispatch. Destroyed
		// GameObjects compare equal to null and are pruned afterwards.
		foreach (GameObject listener in new List<GameObject>(listeners)) {
			if (listener != null) {
				listener.SendMessage ("OnGlobalEvent", eventId, SendMessageOptions.DontRequireReceiver);
			} else {
				if (toClear == null) {
					toClear = new List<GameObject> ();
				}
				toClear.Add (listener);
			}
		}
		if (toClear != null) {
			foreach (GameObject clear in toClear) {
				listeners.Remove (clear);
			}
		}
	}

	// static convenience methods used to hide access
	public static void Fire(string eventId) {
		if (instance.shouldShowLogs) {
			Debug.Log ("GlobalEventManager.Fire: " + eventId);
		}
		instance.OnEvent (eventId);
	}

	public static void Queue(string eventId, float delay = 0f) {
		if (instance.shouldShowLogs) {
			Debug.Log ("GlobalEventManager.Queue: " + eventId + " (delay: " + delay + ")");
		}
		TimedEvent te = new TimedEvent ();
		te.eventId = eventId;
		te.delay = delay;
		instance.timedEventBuffer.Add (te);
	}
}
