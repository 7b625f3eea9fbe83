// A plain stand-in of the Unity engine's maths types, not the engine: only what the scripts call.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		internal Vector3(System.Numerics.Vector3 v) : this(v.X, v.Y, v.Z) { }
		internal System.Numerics.Vector3 N => new System.Numerics.Vector3(x, y, z);

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public Vector3 normalized => N.Length() > 1e-5f ? this / N.Length() : zero;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		internal System.Numerics.Quaternion N => new System.Numerics.Quaternion(x, y, z, w);
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	}

	/// <summary>
	/// Column-vector maths as the scripts expect; kept as the transposed row-vector matrix of System.Numerics.
	/// </summary>
	public struct Matrix4x4
	{
		System.Numerics.Matrix4x4 m;
		Matrix4x4(System.Numerics.Matrix4x4 m) { this.m = m; }

		public static Matrix4x4 identity => new Matrix4x4(System.Numerics.Matrix4x4.Identity);
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4(
			System.Numerics.Matrix4x4.CreateScale(s.N) * System.Numerics.Matrix4x4.CreateFromQuaternion(q.N) * System.Numerics.Matrix4x4.CreateTranslation(pos.N));

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4(b.m * a.m);
		public Matrix4x4 inverse {
			get {
				System.Numerics.Matrix4x4.Invert(m, out var inv);
				return new Matrix4x4(inv);
			}
		}
		public Matrix4x4 transpose => new Matrix4x4(System.Numerics.Matrix4x4.Transpose(m));
		public Vector3 MultiplyPoint(Vector3 v) => new Vector3(System.Numerics.Vector3.Transform(v.N, m));
		public Vector3 MultiplyVector(Vector3 v) => new Vector3(System.Numerics.Vector3.TransformNormal(v.N, m));
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black => new Color(0, 0, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);
		public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() => $"(x:{x:0.00}, y:{y:0.00}, width:{width:0.00}, height:{height:0.00})";
	}

	public static class Mathf
	{
		/// <summary>
		/// Goes from 0 up to length and back down, over and over, as t grows.
		/// </summary>
		public static float PingPong(float t, float length)
		{
			float r = t - MathF.Floor(t / (length * 2)) * length * 2;
			return length - Math.Abs(r - length);
		}
	}
}
