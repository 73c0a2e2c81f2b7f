/*
 * Static 2D vector and angle helpers. Angles are in radians unless a name or flag says degrees,
 * and signed differences are wrapped into the range -π (exclusive) to π (inclusive).
 */
using UnityEngine;

public class VectorTools : MonoBehaviour {
	/// <summary>
	/// Rotates counterclockwise by angle radians while keeping the length; a zero vector stays
	/// zero.
	/// </summary>
	public static Vector2 RotateVector(Vector2 inputVector, float angle) {
		// Get magnitude, angle, add angle to current angle, and rebuild the vector.
		float currentAngle = Mathf.Atan2 (inputVector.y, inputVector.x);
		currentAngle += angle;
		return new Vector2 (Mathf.Cos (currentAngle), Mathf.Sin (currentAngle)) * inputVector.magnitude;
	}

	public static float AngleOfVector_Radians(Vector2 inputVector) {
		return Mathf.Atan2 (inputVector.y, inputVector.x);
	}

	public static float AngleOfVector_Degrees(Vector2 inputVector) {
		return AngleOfVector_Radians (inputVector) * Mathf.Rad2Deg;
	}

	public static float AngleBetweenVectors(Vector2 vectorA, Vector2 vectorB) {
		float angleA = AngleOfVector_Radians (vectorA);
		float angleB = AngleOfVector_Radians (vectorB);

		float diff = angleB - angleA;

		// Both angles come from Atan2 and lie within -π to π, so one correction is enough; e.g.
		// angles 3 and -3 give -6, which wraps to about 0.28.
		if (diff > Mathf.PI) {
			diff -= Mathf.PI * 2f;
		}
		if (diff <= -Mathf.PI) {
			diff += Mathf.PI * 2f;
		}

		return diff;
	}

	public static float DifferenceBetweenAngles(float fromAngle, float toAngle, bool inDegrees) {		
		if (inDegrees) {
			fromAngle *= Mathf.Deg2Rad;
			toAngle *= Mathf.Deg2Rad;
		}

		// Normalising first keeps the raw difference within one turn; e.g. 350° to 10° becomes
		// -0.17 to 0.17 rad, giving 20°.
		fromAngle = ConvertAngleToWithinPi (fromAngle);
		toAngle = ConvertAngleToWithinPi (toAngle);

		float diff = toAngle - fromAngle;

		if (diff > Mathf.PI) {
			diff -= Mathf.PI * 2f;
		}
		if (diff <= -Mathf.PI) {
			diff += Mathf.PI * 2f;
		}

		if (inDegrees) {
			diff *= Mathf.Rad2Deg;
		}

		return diff;
	}

	public static float ConvertAngleToWithinPi(float myAngle) {
		float result = myAngle;
		while (result > Mathf.PI) {
			result -= 2f * Mathf.PI;
		}
		while (result <= -Mathf.PI) {
			result += 2f * Mathf.PI;
		}

		return result;
	}

	public static Vector3 Vector3FromVector2(Vector2 myV2) {
		return new Vector3 (myV2.x, myV2.y, 0f);
	}

	public static Vector2 Vector2FromVector3(Vector3 myV3) {
		return new Vector2 (myV3.x, myV3.y);
	}

	public static Vector2 RandomUnitVector2() {
		float randomAngle = Random.value * Mathf.PI * 2f;
		return new Vector2 (Mathf.Cos (randomAngle), Mathf.Sin (randomAngle));
	}

	public static Vector3 RandomUnitVector3InPlane() {
		float randomAngle = Random.value * Mathf.PI * 2f;
		return new Vector3 (Mathf.Cos (randomAngle), Mathf.Sin (randomAngle), 0f);
	}

	public static Vector3 MousePosOnScreen() {
		return Camera.main.ScreenToWorldPoint (Input.mousePosition);
	}

	/// <summary>
	/// Rotating by twice the angle to the line mirrors the vector across it; e.g. (1,1) against
	/// (1,0) rotates by -90° to (1,-1).
	/// </summary>
	public static Vector2 ReflectVector2(Vector2 sourceVector, Vector2 inLine) {
		float reflectionAngle = VectorTools.AngleBetweenVectors (sourceVector, inLine);
		Vector2 reflectedVector = VectorTools.RotateVector (sourceVector, reflectionAngle * 2f);

		return reflectedVector;
	}

	public static Vector2 PerpendicularTo(Vector2 sourceVector) {
		// Turns the vector 90° clockwise; e.g. (1,0) becomes (0,-1).
		return new Vector2 (sourceVector.y, -sourceVector.x);
	}
}
