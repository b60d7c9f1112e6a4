// Stand-in for the Unity engine: Quaternion and Matrix4x4.
namespace UnityEngine
{
	/// Rotation in Unity's left-handed frame (y up, z forward).
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			axis = axis.normalized;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = Mathf.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(half));
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
			from = from.normalized; to = to.normalized;
			Vector3 axis = Vector3.Cross(from, to);
			float dot = Mathf.Clamp(from.x * to.x + from.y * to.y + from.z * to.z, -1f, 1f);
			if (axis.sqrMagnitude < 1e-12f) axis = Mathf.Abs(from.x) < 0.9f ? Vector3.Cross(from, Vector3.right) : Vector3.Cross(from, Vector3.up);
			return AngleAxis((float)System.Math.Acos(dot) * Mathf.Rad2Deg, axis);
		}

		/// Degrees, applied around z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z) {
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		/// Rotation whose z axis points along forward, keeping y as near world up as it can.
		public static Quaternion LookRotation(Vector3 forward) {
			if (forward.sqrMagnitude < 1e-10f)
				return identity;
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(Vector3.up, f);
			r = r.sqrMagnitude < 1e-10f ? Vector3.right : r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// The basis r, u, f as the columns of a rotation matrix, turned into a quaternion.
			float trace = r.x + u.y + f.z;
			if (trace > 0f) {
				float s = Mathf.Sqrt(trace + 1f) * 2f;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s * 0.25f);
			}
			if (r.x > u.y && r.x > f.z) {
				float s = Mathf.Sqrt(1f + r.x - u.y - f.z) * 2f;
				return new Quaternion(s * 0.25f, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z) {
				float s = Mathf.Sqrt(1f + u.y - r.x - f.z) * 2f;
				return new Quaternion((u.x + r.y) / s, s * 0.25f, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = Mathf.Sqrt(1f + f.z - r.x - u.y) * 2f;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, t * 0.25f, (r.y - u.x) / t);
		}

		/// The Euler angles in degrees, each in 0..360, that Euler turns back into this rotation.
		public Vector3 eulerAngles {
			get {
				// Entries of the rotation matrix Ry * Rx * Rz.
				float m12 = 2f * (y * z - w * x);
				float m02 = 2f * (x * z + w * y), m22 = 1f - 2f * (x * x + y * y);
				float m10 = 2f * (x * y + w * z), m11 = 1f - 2f * (x * x + z * z);
				float ax = (float)System.Math.Asin(Mathf.Clamp(-m12, -1f, 1f));
				float ay, az;
				if (Mathf.Abs(m12) < 0.9999f) {
					ay = Mathf.Atan2(m02, m22);
					az = Mathf.Atan2(m10, m11);
				}
				else {
					// Looking straight up or down: y and z turn about the same axis, so z is taken as 0.
					float m00 = 1f - 2f * (y * y + z * z), m20 = 2f * (x * z - w * y);
					ay = Mathf.Atan2(-m20, m00);
					az = 0f;
				}
				return new Vector3(Positive(ax), Positive(ay), Positive(az));
			}
		}

		private static float Positive(float radians) {
			float deg = radians * Mathf.Rad2Deg;
			return deg < 0f ? (deg + 360f) % 360f : deg;
		}

		/// The conjugate, which is the inverse of a unit quaternion.
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		/// Shortest-arc spherical interpolation; t is clamped to 0..1.
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp01(t);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f) {
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa = 1f - t, wb = t;
			if (dot < 0.9995f) {
				float theta = (float)System.Math.Acos(dot);
				float sin = Mathf.Sin(theta);
				wa = Mathf.Sin((1f - t) * theta) / sin;
				wb = Mathf.Sin(t * theta) / sin;
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		/// Applies b first, then a.
		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		/// Rotates v: v + 2w(q x v) + 2q x (q x v).
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}
	}

	/// Only what the curved-track shader setup and the camera use: the fields, identity and matrix * vector.
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public static Matrix4x4 identity {
			get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; }
		}

		public static Vector4 operator *(Matrix4x4 m, Vector4 v) {
			return new Vector4(
				m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
				m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
				m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
				m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
		}
	}
}
