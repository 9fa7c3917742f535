// Stand-in for the game engine's value types (vectors, rotations, rectangles, colours, maths).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Quaternion builds a rotation from half-angle axis parts, multiplied in y, x, z order.
	/// eulerAngles reads the angles back from the rotated unit axes and wraps them to [0, 360) with
	/// Repeat360.
	/// </summary>
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 0 ? this * (1f / m) : this; } }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		static Quaternion Axis(float deg, float ax, float ay, float az)
		{
			double h = deg * Math.PI / 360.0;
			float s = (float)Math.Sin(h);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
		}

		/// <summary>Rotation about z, then x, then y, as the engine applies Euler angles.</summary>
		public static Quaternion Euler(Vector3 e) { return Axis(e.y, 0, 1, 0) * Axis(e.x, 1, 0, 0) * Axis(e.z, 0, 0, 1); }

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 f = this * new Vector3(0, 0, 1);
				Vector3 u = this * new Vector3(0, 1, 0);
				float ex = (float)(Math.Asin(Math.Clamp(-f.y, -1f, 1f)) * 180 / Math.PI);
				float ey, ez;
				if (Math.Abs(f.y) < 0.9999f)
				{
					ey = (float)(Math.Atan2(f.x, f.z) * 180 / Math.PI);
					Vector3 r = this * new Vector3(1, 0, 0);
					ez = (float)(Math.Atan2(r.y, u.y) * 180 / Math.PI);
				}
				else
				{
					Vector3 r = this * new Vector3(1, 0, 0);
					ey = (float)(Math.Atan2(-r.z, r.x) * 180 / Math.PI);
					ez = 0;
				}
				return new Vector3(Mathf.Repeat360(ex), Mathf.Repeat360(ey), Mathf.Repeat360(ez));
			}
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct Bounds
	{
		public Vector3 min, max;
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		internal static float Repeat360(float a)
		{
			a %= 360f;
			if (a < 0) { a += 360f; }
			return a >= 360f ? 0 : a;
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { lock (random) { return random.Next(min, max); } }
	}

	public static class Time
	{
		/// <summary>
		/// Every frame reports the fixed FrameTime here, whereas Unity gives the measured length of
		/// the last frame.
		/// </summary>
		public static float deltaTime { get { return World.FrameTime; } }
	}

	public enum KeyCode { Escape }
	public enum RuntimePlatform { Android }
	public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter }
	public enum FontStyle { Normal, Bold }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
