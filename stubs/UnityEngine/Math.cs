// A stand-in for the Unity engine: the vector, rotation, matrix, rectangle, colour and number
// helpers that the scripts use.
using Numerics = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
		internal Numerics.Vector3 Numeric => new Numerics.Vector3(x, y, z);
		internal static Vector3 From(Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		/// <summary>Turns about z, then x, then y, as the engine does.</summary>
		public static Quaternion Euler(float x, float y, float z) =>
			AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
		internal static Quaternion AngleAxis(float degrees, Vector3 axis) =>
			From(Numerics.Quaternion.CreateFromAxisAngle(Numerics.Vector3.Normalize(axis.Numeric), degrees * Mathf.Deg2Rad));
		internal static Quaternion Inverse(Quaternion q) => From(Numerics.Quaternion.Inverse(q.Numeric));
		public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Numeric * b.Numeric);
		public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(Numerics.Vector3.Transform(v.Numeric, q.Numeric));
		Numerics.Quaternion Numeric => new Numerics.Quaternion(x, y, z, w);
		static Quaternion From(Numerics.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
	}

	public struct Matrix4x4
	{
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };

		public static Matrix4x4 TRS(Vector3 t, Quaternion r, Vector3 s)
		{
			Vector3 cx = r * new Vector3(s.x, 0, 0), cy = r * new Vector3(0, s.y, 0), cz = r * new Vector3(0, 0, s.z);
			return new Matrix4x4 {
				m00 = cx.x, m01 = cy.x, m02 = cz.x, m03 = t.x,
				m10 = cx.y, m11 = cy.y, m12 = cz.y, m13 = t.y,
				m20 = cx.z, m21 = cy.z, m22 = cz.z, m23 = t.z,
				m33 = 1 };
		}

		/// <summary>Maps a GUI point to the screen (the GUI is flat: z is left out).</summary>
		internal Vector2 MapPoint(float x, float y) => new Vector2(m00 * x + m01 * y + m03, m10 * x + m11 * y + m13);

		/// <summary>Maps a screen point back into GUI units.</summary>
		internal Vector2 UnmapPoint(Vector2 p)
		{
			float det = m00 * m11 - m01 * m10, dx = p.x - m03, dy = p.y - m13;
			return new Vector2((m11 * dx - m01 * dy) / det, (m00 * dy - m10 * dx) / det);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		internal bool Contains(Vector2 p) => x <= p.x && p.x < x + width && y <= p.y && p.y < y + height;
		public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		public static bool operator !=(Rect a, Rect b) => !(a == b);
		public override bool Equals(object o) => o is Rect r && r == this;
		public override int GetHashCode() => (x, y, width, height).GetHashCode();
		/// <summary>
		/// Prints the four numbers bare, as "(x, y, width, height)", while Unity labels each one,
		/// as "(x:0.00, y:0.00, width:0.00, height:0.00)", so text that shows a rectangle reads
		/// differently from the engine's.
		/// </summary>
		public override string ToString() => $"({x:0.###}, {y:0.###}, {width:0.###}, {height:0.###})";
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(System.Math.PI / 180);
		public static int Min(int a, int b) => System.Math.Min(a, b);
		public static float Max(float a, float b) => System.Math.Max(a, b);
		public static int Max(int a, int b) => System.Math.Max(a, b);
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Cos(float f) => (float)System.Math.Cos(f);
		public static float Exp(float f) => (float)System.Math.Exp(f);
		/// <summary>Halves go to the even number, as in the engine.</summary>
		public static float Round(float f) => (float)System.Math.Round(f);
		public static int RoundToInt(float f) => (int)System.Math.Round(f);
		public static int FloorToInt(float f) => (int)System.Math.Floor(f);
	}

	public static class Random
	{
		static System.Random itsGenerator = new System.Random();
		/// <summary>
		/// Reseeds a System.Random, so a given seed repeats the same sequence from run to run, but
		/// not the sequence that Unity's own generator gives for that seed.
		/// </summary>
		public static void InitState(int seed) { itsGenerator = new System.Random(seed); }
		/// <summary>0 to 1, both ends included.</summary>
		public static float value => (float)(itsGenerator.Next(0x1000001) / (double)0x1000000);
		public static int Range(int min, int max) => min < max ? itsGenerator.Next(min, max) : min;
	}
}
