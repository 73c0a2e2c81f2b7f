// Stand-in for the Unity engine: the maths types and functions that src/ and the example call.
using System;
using System.Globalization;

namespace UnityEngine {
	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Clamp01(float value) { return Math.Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float Repeat(float t, float length) {
			// Unity clamps this result to 0..length; this stub does not.
			return t - Floor(t / length) * length;
		}
	}

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public float magnitude {
			get { return (float)Math.Sqrt(x * x + y * y); }
		}

		public static Vector2 operator *(Vector2 v, float d) {
			return new Vector2(v.x * d, v.y * d);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one {
			get { return new Vector3(1f, 1f, 1f); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator *(Vector3 v, float d) {
			return new Vector3(v.x * d, v.y * d, v.z * d);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 1f, 0f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static Color Lerp(Color a, Color b, float t) {
			return new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
		}

		/// <summary>
		/// Unity prints each channel with three decimals, as RGBA(1.000, 0.500, 0.000, 1.000); this
		/// stub drops trailing zeros, as RGBA(1, 0.5, 0, 1).
		/// </summary>
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a);
		}
	}

	// Nothing is drawn, so where a control stands is not kept.
	public struct Rect {
		public Rect(float x, float y, float width, float height) {
		}
	}

	public struct Keyframe {
		public float time;
		public float value;

		public Keyframe(float time, float value) {
			this.time = time;
			this.value = value;
		}
	}

	public class AnimationCurve {
		private Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) {
			this.keys = keys;
		}

		// Straight lines between the keys, held flat before the first and after the last.
		public float Evaluate(float time) {
			// Unity blends each pair of keys along the keys' tangents; this stub takes the
			// straight line, so values between keys can differ.
			if (time <= keys[0].time) {
				return keys[0].value;
			}
			for (int i = 1; i < keys.Length; i++) {
				if (time <= keys[i].time) {
					float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, t);
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
