using UnityEngine;

public abstract class TweenAnimation : CompletableEvent {

	public string identifier = "";

	protected float liveTime;
	private bool hasBegun = false;

	// Enables the tween and starts it from its beginning
	public void Activate() {
		enabled = true;
		liveTime = 0f;
		hasBegun = false;
	}

	void Update() {
		if (!hasBegun) {
			hasBegun = true;
			Begin();
		}

		liveTime += Time.deltaTime;
		float progress = (liveTime - Delay()) / Length();
		if (progress >= 0f) {
			Apply(Mathf.Clamp01(progress));
			if (progress >= 1f) {
				OnCompleted();
			}
		}
	}

	// Takes the starting state that the tween runs from
	protected virtual void Begin() {
	}

	protected virtual float Delay() {
		return 0f;
	}

	protected abstract float Length();

	// Sets the state at this point of the tween, from 0 (start) to 1 (end)
	protected virtual void Apply(float progress) {
	}
}
