/*
 * Registers its GameObject with GlobalEventHandler, retrying each frame until the handler exists,
 * then maps incoming colon-separated events to actions. The first segment is matched against each
 * entry's call. Matching behaviours are activated or enabled, and matching object entries receive
 * a SendMessage carrying the remaining segments.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GlobalListenerPair {
	public string call;
	public MonoBehaviour behaviour;
}

[System.Serializable]
public class GlobalListenerObjectRef {
	public string call;
	public GameObject obj;
	public string functionName = "";
}

public class RegisterForGlobalEvents : MonoBehaviour {

	public List<GlobalListenerPair> responders = new List<GlobalListenerPair> ();
	public List<GlobalListenerObjectRef> objects = new List<GlobalListenerObjectRef> ();

	private bool shouldAttemptRegister = true;
	private GameObject _gameObject;

	public bool GetShouldAttemptToRegister() {
		return shouldAttemptRegister;
	}

	// Use this for initialization
	void Awake () {
		_gameObject = gameObject;
	}
	
	// Start is called before the first frame update
	void Start () {
		AttemptToRegister ();
	}

	// Update is called once per frame
	void Update () {
		AttemptToRegister ();
	}

	void AttemptToRegister() {
		// Registration happens once; clearing the flag stops later frames from re-adding the
		// object.
		if (GlobalEventHandler.instance != null && shouldAttemptRegister) {
			GlobalEventHandler.instance.AddListener (this.gameObject);
			shouldAttemptRegister = false;
		}
	}	

	public void OnGlobalEvent(string eventId) {
		// Empty segments are dropped, so "Open::a" splits to Open and a.
		string[] callComponents = eventId.Split (new string[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);

		foreach (GlobalListenerPair responder in responders) {
			if (responder.call == callComponents[0]) {
				if (responder.behaviour is TweenAnimation) {
					((TweenAnimation)responder.behaviour).Activate ();
				} else {
					responder.behaviour.enabled = true;
				}
			}
		}
		foreach (GlobalListenerObjectRef objectRef in objects) {
			if (objectRef.call == callComponents [0]) {
				// Without an explicit object or function name, the message goes to this GameObject
				// under the call name itself.
				GameObject hostObject = objectRef.obj != null ? objectRef.obj : _gameObject;
				string receiverFunction = objectRef.functionName != "" ? objectRef.functionName : objectRef.call;
				// Segments after the first are rejoined with colons; e.g. "Open:door:1" sends the
				// string "door:1".
				if (callComponents.Length > 1) {
					string messageString = "";
					for (int i = 1; i < callComponents.Length; i++) {
						messageString += callComponents [i];
						if (i < callComponents.Length - 1) {
							messageString += ":";
						}
					}
					hostObject.SendMessage (receiverFunction, messageString, SendMessageOptions.DontRequireReceiver);
				} else {
					hostObject.SendMessage (receiverFunction, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
