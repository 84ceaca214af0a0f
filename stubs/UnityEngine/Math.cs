// Part of the stand-in for the Unity engine (see README.md): its math types (vectors, quaternions, matrices,
// colours, rects, bounds, rays, Mathf, Random), behaving as Unity documents them.
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y); } }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)System.Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1E-05f ? this / m : zero; } }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float sq = d.sqrMagnitude;
			if (sq == 0 || (maxDistanceDelta >= 0 && sq <= maxDistanceDelta * maxDistanceDelta))
				return target;
			return current + d / (float)System.Math.Sqrt(sq) * maxDistanceDelta;
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
	}

	// A unit quaternion; System.Numerics does the arithmetic (same Hamilton product and rotation q v q^-1).
	public struct Quaternion
	{
		const float Rad = (float)(System.Math.PI / 180);
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		internal N.Quaternion n { get { return new N.Quaternion(x, y, z, w); } }
		static Quaternion Q(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Rotates z degrees around z, then x around x, then y around y (yaw-pitch-roll is that order).
		public static Quaternion Euler(float x, float y, float z) { return Q(N.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad)); }

		public Vector3 eulerAngles
		{
			get
			{
				// Entries of the rotation matrix R = Ry * Rx * Rz.
				float m00 = 1 - 2 * (y * y + z * z), m02 = 2 * (x * z + w * y), m10 = 2 * (x * y + w * z);
				float m11 = 1 - 2 * (x * x + z * z), m12 = 2 * (y * z - w * x), m20 = 2 * (x * z - w * y), m22 = 1 - 2 * (x * x + y * y);
				double cx = System.Math.Sqrt(m02 * m02 + m22 * m22);
				double ex = System.Math.Atan2(-m12, cx), ey, ez;
				if (cx > 1e-6) { ey = System.Math.Atan2(m02, m22); ez = System.Math.Atan2(m10, m11); }
				else { ey = System.Math.Atan2(-m20, m00); ez = 0; }
				return new Vector3(Positive(ex), Positive(ey), Positive(ez));
			}
		}
		static float Positive(double rad)
		{
			float d = (float)rad / Rad;
			return d < -0.0001f ? d + 360 : d > 359.9999f ? d - 360 : d;
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			if (forward.sqrMagnitude < 1e-12f)
				return identity;
			Vector3 f = forward.normalized, r = Vector3.Cross(Vector3.up, f);
			r = r.sqrMagnitude < 1e-12f ? Vector3.right : r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// Rows are the images of x, y, z (System.Numerics multiplies row vectors).
			return Q(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1)));
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return Q(N.Quaternion.Slerp(a.n, b.n, Mathf.Clamp01(t))); }
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return Q(N.Quaternion.Lerp(a.n, b.n, Mathf.Clamp01(t))); }
		public static Quaternion Inverse(Quaternion q) { return Q(N.Quaternion.Inverse(q.n)); }
		public static Quaternion operator *(Quaternion a, Quaternion b) { return Q(a.n * b.n); }
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			N.Vector3 r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q.n);
			return new Vector3(r.X, r.Y, r.Z);
		}
	}

	// Holds the transpose in a System.Numerics matrix (row vectors there, column vectors in Unity).
	public struct Matrix4x4
	{
		internal N.Matrix4x4 n;
		Matrix4x4(N.Matrix4x4 n) { this.n = n; }
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) { return new Matrix4x4(b.n * a.n); }
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			return new Matrix4x4(N.Matrix4x4.CreateScale(s.x, s.y, s.z) * N.Matrix4x4.CreateFromQuaternion(q.n) * N.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z));
		}
		// A singular matrix gives the zero matrix, as in Unity.
		public Matrix4x4 inverse { get { N.Matrix4x4 i; return new Matrix4x4(N.Matrix4x4.Invert(n, out i) ? i : default(N.Matrix4x4)); } }
		public Vector3 MultiplyPoint(Vector3 p)
		{
			N.Vector4 v = N.Vector4.Transform(new N.Vector3(p.x, p.y, p.z), n);
			return new Vector3(v.X / v.W, v.Y / v.W, v.Z / v.W);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
		public static Color operator *(Color c, float f) { return new Color(c.r * f, c.g * f, c.b * f, c.a * f); }
		public static Color operator +(Color c, Color d) { return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a); }
		public static bool operator ==(Color c, Color d)
		{
			float dr = c.r - d.r, dg = c.g - d.g, db = c.b - d.b, da = c.a - d.a;
			return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
		}
		public static bool operator !=(Color c, Color d) { return !(c == d); }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public struct Rect
	{
		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public bool Contains(Vector3 p)
		{
			Vector3 d = p - center;
			return System.Math.Abs(d.x) <= extents.x && System.Math.Abs(d.y) <= extents.y && System.Math.Abs(d.z) <= extents.z;
		}
	}

	// The raycast asks the device what is under the finger, so a ray holds nothing.
	public struct Ray { }

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Repeat(float t, float length) { return Clamp(t - (float)System.Math.Floor(t / length) * length, 0, length); }
		public static float PingPong(float t, float length) { t = Repeat(t, length * 2); return length - System.Math.Abs(t - length); }
		public static float LerpAngle(float a, float b, float t)
		{
			float delta = Repeat(b - a, 360);
			if (delta > 180)
				delta -= 360;
			return a + delta * Clamp01(t);
		}
		public static float Abs(float f) { return System.Math.Abs(f); }
		public static int Abs(int value) { return System.Math.Abs(value); }
		public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }
	}

	public static class Random
	{
		// RANDOM_SEED in the environment makes a run repeat (tests set it); else each run differs, as on a phone.
		internal static System.Random generator = Seeded();
		internal static System.Random Seeded()
		{
			string seed = System.Environment.GetEnvironmentVariable("RANDOM_SEED");
			return string.IsNullOrEmpty(seed) ? new System.Random() : new System.Random(int.Parse(seed));
		}
		/// <summary>
		/// NextSingle stays below 1, so max itself is never returned, whereas Unity's float Range
		/// can return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * generator.NextSingle(); }
		// max excluded (min when max <= min).
		public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }
	}
}
