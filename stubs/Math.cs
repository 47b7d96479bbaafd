// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX): the vector and matrix math that the game
// calls, handed on to System.Numerics. Matrices use row vectors, as Direct3D does.
using N = System.Numerics;

namespace Microsoft.DirectX
{
	public class DirectXException : System.Exception
	{
		public DirectXException(string message) : base(message) { }
	}

	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }

		internal N.Vector3 ToNumerics() { return new N.Vector3(X, Y, Z); }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.ToNumerics() + b.ToNumerics()); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.ToNumerics() - b.ToNumerics()); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.X, -a.Y, -a.Z); }

		public float Length() { return ToNumerics().Length(); }

		public void Multiply(float s) { this = new Vector3(ToNumerics() * s); }

		/// <summary>Rotates and scales this vector by the matrix, leaving out its translation.</summary>
		public void TransformNormal(Matrix m) { this = new Vector3(N.Vector3.TransformNormal(ToNumerics(), m.Value)); }

		/// <summary>Transforms this point by the whole matrix and divides by w.</summary>
		public void TransformCoordinate(Matrix m)
		{
			N.Vector4 r = N.Vector4.Transform(ToNumerics(), m.Value);
			this = new Vector3(r.X / r.W, r.Y / r.W, r.Z / r.W);
		}
	}

	public struct Matrix
	{
		internal N.Matrix4x4 Value;

		Matrix(N.Matrix4x4 value) { Value = value; }

		public static Matrix Zero { get { return new Matrix(); } }

		public static Matrix operator *(Matrix a, Matrix b) { return new Matrix(a.Value * b.Value); }

		public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll) { return new Matrix(N.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll)); }
		public static Matrix RotationX(float angle) { return new Matrix(N.Matrix4x4.CreateRotationX(angle)); }
		public static Matrix RotationY(float angle) { return new Matrix(N.Matrix4x4.CreateRotationY(angle)); }
		public static Matrix Translation(Vector3 v) { return new Matrix(N.Matrix4x4.CreateTranslation(v.ToNumerics())); }
		public static Matrix Scaling(float x, float y, float z) { return new Matrix(N.Matrix4x4.CreateScale(x, y, z)); }

		/// <summary>Left-handed view matrix: the eye looks along +Z towards the target.</summary>
		public static Matrix LookAtLH(Vector3 eye, Vector3 target, Vector3 up)
		{
			N.Vector3 e = eye.ToNumerics();
			N.Vector3 z = N.Vector3.Normalize(target.ToNumerics() - e);
			N.Vector3 x = N.Vector3.Normalize(N.Vector3.Cross(up.ToNumerics(), z));
			N.Vector3 y = N.Vector3.Cross(z, x);
			return new Matrix(new N.Matrix4x4(x.X, y.X, z.X, 0, x.Y, y.Y, z.Y, 0, x.Z, y.Z, z.Z, 0,
				-N.Vector3.Dot(x, e), -N.Vector3.Dot(y, e), -N.Vector3.Dot(z, e), 1));
		}

		/// <summary>Left-handed perspective projection mapping depth zn..zf to 0..1.</summary>
		public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspect, float zn, float zf)
		{
			float yScale = 1f / (float)System.Math.Tan(fieldOfViewY / 2);
			float q = zf / (zf - zn);
			return new Matrix(new N.Matrix4x4(yScale / aspect, 0, 0, 0, 0, yScale, 0, 0, 0, 0, q, 1, 0, 0, -zn * q, 0));
		}
	}
}
