/*
 * Blends a colour from startColour to endColour over duration seconds, onto the SpriteRenderer if
 * there is one, otherwise onto the TextMesh.
 */
using UnityEngine;

public class ColourTween : TweenAnimation {

	public float duration = 1f;
	public Color startColour = Color.white;
	public Color endColour = Color.white;

	protected override float Length() {
		return duration;
	}

	protected override void Apply(float progress) {
		Color colour = Color.Lerp(startColour, endColour, progress);
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null) {
			spriteRenderer.color = colour;
		} else {
			GetComponent<TextMesh>().color = colour;
		}
	}
}
