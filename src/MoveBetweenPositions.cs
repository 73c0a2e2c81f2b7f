/*
 * Slides the local position straight from startPosition to endPosition over duration seconds,
 * after waiting delayBeforeMovement seconds.
 */
using UnityEngine;

public class MoveBetweenPositions : TweenAnimation {

	public float duration = 1f;
	public float delayBeforeMovement = 0f;
	public Vector3 startPosition;
	public Vector3 endPosition;

	protected override float Delay() {
		return delayBeforeMovement;
	}

	protected override float Length() {
		return duration;
	}

	protected override void Apply(float progress) {
		transform.localPosition = Vector3.Lerp(startPosition, endPosition, progress);
	}
}
