// Stand-in for UnityEngine's value types and math helpers: vectors, Quaternion, Mathf, Color, Rect,
// RectOffset, Random, Ray, RaycastHit, LayerMask (only what src/ uses).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 up => new Vector2(0, 1);

		public float sqrMagnitude => x * x + y * y;
		public float magnitude => MathF.Sqrt(sqrMagnitude);
		public Vector2 normalized { get { Vector2 v = this; v.Normalize(); return v; } }

		public void Normalize()
		{
			float m = magnitude;
			this = m > 1e-5f ? new Vector2(x / m, y / m) : zero;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		// Approximate, as Unity's: equal when the difference is tiny.
		public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

		public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);

		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => MathF.Sqrt(sqrMagnitude);
		public Vector3 normalized { get { Vector3 v = this; v.Normalize(); return v; } }

		public void Normalize()
		{
			float m = magnitude;
			this = m > 1e-5f ? this / m : zero;
		}

		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) =>
			new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		// t is clamped to [0, 1].
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);
		public static Vector3 Project(Vector3 v, Vector3 onNormal)
		{
			float s = Dot(onNormal, onNormal);
			return s < 1e-15f ? zero : onNormal * (Dot(v, onNormal) / s);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static float Distance(Vector4 a, Vector4 b)
		{
			float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z, dw = a.w - b.w;
			return MathF.Sqrt(dx * dx + dy * dy + dz * dz + dw * dw);
		}

		// t is clamped to [0, 1].
		public static Vector4 Lerp(Vector4 a, Vector4 b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			return new Vector4(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		// Degrees in [0, 360), for a rotation made as z, then x, then y (Transform.eulerAngles' order).
		public Vector3 eulerAngles
		{
			get
			{
				// The matrix entries that the angles are read from.
				float m02 = 2 * (x * z + y * w), m12 = 2 * (y * z - x * w), m22 = 1 - 2 * (x * x + y * y);
				float m10 = 2 * (x * y + z * w), m11 = 1 - 2 * (x * x + z * z);
				float m00 = 1 - 2 * (y * y + z * z), m20 = 2 * (x * z - y * w);
				float ax = MathF.Asin(Mathf.Clamp(-m12, -1f, 1f)), ay, az = 0;
				if (MathF.Abs(m12) < 0.99999f)
				{
					ay = MathF.Atan2(m02, m22);
					az = MathF.Atan2(m10, m11);
				}
				else
					ay = MathF.Atan2(-m20, m00); // x at +-90 degrees: z folds into y
				return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
			}
		}

		// rad is in [-PI, PI].
		static float Degrees(float rad)
		{
			float d = rad * Mathf.Rad2Deg + 360f;
			return d >= 360f ? d - 360f : d;
		}
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;
		public const float Rad2Deg = 180f / MathF.PI;

		public static float Abs(float f) => Math.Abs(f);
		public static float Sin(float f) => MathF.Sin(f);
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
		// Halves go to the even number.
		public static float Round(float f) => MathF.Round(f);
		public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;

		// Shortest signed difference from current to target, in degrees.
		public static float DeltaAngle(float current, float target)
		{
			float d = (target - current) % 360f;
			// A difference of exactly -180 (or -540) stays -180 in this stub, while Unity's
			// DeltaAngle gives 180 for it.
			return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color black => new Color(0, 0, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);
	}

	// GUI rectangle: x, y is the top-left corner, y grows downwards.
	public struct Rect
	{
		/// <summary>
		/// x, y, width and height are read-only in this stub, while Unity's Rect lets them be set.
		/// </summary>
		public float x { get; }
		public float y { get; }
		public float width { get; }
		public float height { get; }

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

		internal bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
	}

	public class RectOffset
	{
		/// <summary>
		/// In this stub left, right, top and bottom are always 0, with no setter or constructor to
		/// change them, unlike Unity's RectOffset.
		/// </summary>
		public int left { get; }
		public int right { get; }
		public int top { get; }
		public int bottom { get; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		// max is excluded; when min > max the result lies in (max, min].
		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min - rng.Next(min - max);

		/// <summary>
		/// max is never returned here, because NextDouble stays below 1, while Unity's float Range
		/// includes max.
		/// </summary>
		public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
	}

	public struct Ray
	{
		public Vector3 origin { get; }
		public Vector3 direction { get; }

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	// Filled in by Physics.Raycast.
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

		// Each new name gets the next free user layer (from 8), so 1 << layer stays a valid mask.
		public static int NameToLayer(string name)
		{
			// An unknown name gets a new layer in this stub, while Unity's NameToLayer returns -1
			// for a layer that is not defined.
			if (!layers.TryGetValue(name, out int l))
				layers[name] = l = 7 + layers.Count;
			return l;
		}
	}
}
