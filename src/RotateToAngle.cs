/*
 * Turns the local z angle from its value at Begin to targetAngle over duration seconds, keeping x
 * and y; plain lerp means 350 to 10 sweeps back through 180.
 */
using UnityEngine;

public class RotateToAngle : TweenAnimation {

	public float duration = 1f;
	// degrees about z
	public float targetAngle = 0f;

	private float startAngle;

	protected override void Begin() {
		startAngle = transform.localEulerAngles.z;
	}

	protected override float Length() {
		return duration;
	}

	protected override void Apply(float progress) {
		Vector3 angles = transform.localEulerAngles;
		transform.localEulerAngles = new Vector3(angles.x, angles.y, Mathf.Lerp(startAngle, targetAngle, progress));
	}
}
