/*
 * Indexes the tween components on its own GameObject by identifier, one dictionary per kind, so
 * callers can start, stop or query tweens by name. Indexing runs once, either in Start or on the
 * first ActivateTween or GetTweenDuration call. Lookups check every kind, so one identifier shared
 * by several kinds drives all of them together. It also answers global events of the form
 * ActivateTween/containerId/tweenId/true when containerId matches its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class TweenContainer : MonoBehaviour {

	private Dictionary<string, MoveBetweenPositions> containedMotions = new Dictionary<string, MoveBetweenPositions>();
	private Dictionary<string, ScaleByCurve> containedScales = new Dictionary<string, ScaleByCurve>();
	private Dictionary<string, OscillatePosition> containedOscillators = new Dictionary<string, OscillatePosition>();
	private Dictionary<string, ColourTween> containedColours = new Dictionary<string, ColourTween>();
	private Dictionary<string, RotateToAngle> containedRotators = new Dictionary<string, RotateToAngle>();

	private bool initialised = false;

	public string containerId = "";

	public void Initialise() {
		// Components with an empty identifier are skipped. Two components of the same kind sharing
		// an identifier make Dictionary.Add throw, while different kinds may share one.
		if (!initialised) {
			initialised = true;
			foreach (MoveBetweenPositions candidate in GetComponents<MoveBetweenPositions>()) {
				if (candidate.identifier.Length > 0){
					containedMotions.Add(candidate.identifier, candidate);
				}
			}
			foreach (ScaleByCurve candidate in GetComponents<ScaleByCurve>()) {
				if (candidate.identifier.Length > 0){
					containedScales.Add(candidate.identifier, candidate);
				}
			}
			foreach (OscillatePosition candidate in GetComponents<OscillatePosition>()) {
				if (candidate.identifier.Length > 0){
					containedOscillators.Add(candidate.identifier, candidate);
				}
			}
			foreach (ColourTween candidate in GetComponents<ColourTween>()) {
				if (candidate.identifier.Length > 0){
					containedColours.Add(candidate.identifier, candidate);
				}
			}
			foreach (RotateToAngle candidate in GetComponents<RotateToAngle>()) {
				if (candidate.identifier.Length > 0){
					containedRotators.Add(candidate.identifier, candidate);
				}
			}
		}
	}

	void Start () {
		if (!initialised) {
			Initialise ();
		}
	}

	//-[ accessing tweens by identifier

	public void ActivateTween(string myTween) {
		// Shorthand that never destroys the GameObject.
		ActivateTween(myTween, false);
	}

	/// <summary>
	/// Does not index first, so calling it before Start or an indexing call finds nothing to
	/// disable.
	/// </summary>
	public void DeactivateTween(string myTween) {
		if (containedMotions.ContainsKey(myTween)) {
			containedMotions[myTween].enabled = false;
		}
		if (containedScales.ContainsKey(myTween)) {
			containedScales[myTween].enabled = false;
		}
		if (containedOscillators.ContainsKey(myTween)) {
			containedOscillators[myTween].enabled = false;
		}
		if (containedColours.ContainsKey(myTween)) {
			containedColours[myTween].enabled = false;
		}
		if (containedRotators.ContainsKey(myTween)) {
			containedRotators[myTween].enabled = false;
		}
	}

	/// <summary>
	/// Like the WithID getters below, this reads the dictionaries without indexing first.
	/// </summary>
	public MoveBetweenPositions GetMoveTween(string tweenId) {
		if (containedMotions.ContainsKey(tweenId)) {
			return containedMotions[tweenId];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Kinds are checked in a fixed order and the first match's duration wins; 0 means no tween has
	/// that identifier.
	/// </summary>
	public float GetTweenDuration(string myTween) {
		if (!initialised) {
			Initialise ();
		}

		if (containedMotions.ContainsKey (myTween)) {
			return containedMotions[myTween].duration;
		}
		if (containedScales.ContainsKey(myTween)) {
			return containedScales[myTween].duration;
		}
		if (containedOscillators.ContainsKey(myTween)) {
			return containedOscillators[myTween].Duration();
		}
		if (containedColours.ContainsKey(myTween)) {
			return containedColours[myTween].duration;
		}
		if (containedRotators.ContainsKey(myTween)) {
			return containedRotators[myTween].duration;
		}

		return 0f;
	}

	public void ActivateTween(string myTween, bool destroyOnComplete) {
		if (!initialised) {
			Initialise ();
		}

		if (containedMotions.ContainsKey(myTween)) {
			MoveBetweenPositions targetTween = containedMotions[myTween];

			targetTween.Activate();

			// Each matching kind schedules its own delayed Destroy. Moves and scales add their
			// start delay to the duration, while colour and rotation tweens use the duration
			// alone.
			if (destroyOnComplete) {
				Destroy(gameObject, targetTween.duration + targetTween.delayBeforeMovement);
			}
		} 
		if (containedScales.ContainsKey(myTween)) {
			ScaleByCurve targetScaler = containedScales[myTween];

			targetScaler.Activate();

			if (destroyOnComplete) {
				Destroy(gameObject, targetScaler.duration + targetScaler.delay);
			}
		}
		if (containedOscillators.ContainsKey(myTween)) {
			OscillatePosition targetOscillator = containedOscillators[myTween];

			// An oscillator that is already running is neither restarted nor given a destroy
			// timer.
			if (!targetOscillator.enabled) {
				targetOscillator.Activate();

				if (destroyOnComplete) {
					Destroy(gameObject, targetOscillator.Duration() + targetOscillator.delay);
				}
			}
		}

		if (containedColours.ContainsKey(myTween)) {
			ColourTween targetColourShifter = containedColours[myTween];

			targetColourShifter.Activate();

			if (destroyOnComplete) {
				Destroy(gameObject, targetColourShifter.duration);
			}
		}

		if (containedRotators.ContainsKey(myTween)) {
			RotateToAngle targetRotator = containedRotators[myTween];

			targetRotator.Activate();

			if (destroyOnComplete) {
				Destroy(gameObject, targetRotator.duration);
			}
		}
	}

	//-[ acquiring specific tweeners

	public ScaleByCurve ScaleWithID(string myID) {
		if (containedScales.ContainsKey(myID)) {
			return containedScales[myID];
		}

		return null;
	}

	public MoveBetweenPositions MotionWithID(string myID) {
		if (containedMotions.ContainsKey(myID)) {
			return containedMotions[myID];
		}

		return null;
	}

	public OscillatePosition OscillatorWithID(string myID) {
		if (containedOscillators.ContainsKey(myID)) {
			return containedOscillators[myID];
		}

		return null;
	}

	public RotateToAngle RotatorWithID(string myID) {
		if (containedRotators.ContainsKey(myID)) {
			return containedRotators[myID];
		}

		return null;
	}

	//-[ GlobalEventHandler interpreters

	public void OnGlobalEvent(string eventId) {
		
		// Empty segments are kept, so positions stay fixed; e.g. "ActivateTween/door/open/true"
		// gives container door, tween open, and destroy on completion.
		string[] callComponents = eventId.Split (new string[] { "/" }, System.StringSplitOptions.None);
		if (callComponents [0] == "ActivateTween") {
			string containerId = "";
			string tweenId = "";
			// Fewer than three segments leave containerId empty, and the check below then ignores
			// the event.
			if (callComponents.Length > 2) {
				containerId = callComponents [1];
				tweenId = callComponents [2];
			}

			bool destroyOnComplete = false;
			if (callComponents.Length > 3) {
				// The fourth segment is compared case-insensitively against true; any other value
				// keeps the object.
				destroyOnComplete = callComponents[3].ToUpper () == "TRUE";
			}

			// A container whose own containerId is empty never responds.
			if (containerId.Length > 0 && containerId == this.containerId) {
				ActivateTween (tweenId, destroyOnComplete);	
			}		
		}



	}
}
