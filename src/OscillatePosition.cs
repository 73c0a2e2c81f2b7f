/*
 * Shakes the object about the local position it held when the tween began: offset times a sine of
 * cycles whole waves over period × cycles seconds, forced to exactly zero at the end.
 */
using UnityEngine;

public class OscillatePosition : TweenAnimation {

	public float delay = 0f;
	public float period = 0.5f;
	public int cycles = 1;
	public Vector3 offset;

	private Vector3 restPosition;

	public float Duration() {
		return period * cycles;
	}

	protected override void Begin() {
		restPosition = transform.localPosition;
	}

	protected override float Delay() {
		return delay;
	}

	protected override float Length() {
		return Duration();
	}

	protected override void Apply(float progress) {
		float wave = progress < 1f ? Mathf.Sin(progress * cycles * Mathf.PI * 2f) : 0f;
		transform.localPosition = restPosition + offset * wave;
	}
}
