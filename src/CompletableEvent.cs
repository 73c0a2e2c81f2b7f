/*
 * Finishes an event by disabling this behaviour, logging it, and passing itself to any listener's
 * OnEventComplete handler.
 */
using UnityEngine;

public class CompletableEvent : MonoBehaviour {

	[HideInInspector]
	public GameObject	completionListener;

	public void OnCompleted() {

		enabled = false;

		Debug.Log (name + " - Event completed: " + this.ToString ());

		if (completionListener != null) {
			completionListener.SendMessage ("OnEventComplete", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
