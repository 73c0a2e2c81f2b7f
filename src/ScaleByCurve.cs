using UnityEngine;

public class ScaleByCurve : TweenAnimation {

	public float duration = 1f;
	public float delay = 0f;
	// evaluated from 0 at the start to 1 at the end
	public AnimationCurve curve;

	protected override float Delay() {
		return delay;
	}

	protected override float Length() {
		return duration;
	}

	protected override void Apply(float progress) {
		transform.localScale = Vector3.one * curve.Evaluate(progress);
	}
}
