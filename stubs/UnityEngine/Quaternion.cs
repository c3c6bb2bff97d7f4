// Stand-in for the Unity engine: Quaternion (rotation maths as Unity defines it; Euler angles in degrees, Z then X then Y).
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x, y, z, w;
		const float Deg = (float)(180.0 / Math.PI), Rad = (float)(Math.PI / 180.0);
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);
		static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static Quaternion operator *(Quaternion l, Quaternion r) => new Quaternion(
			l.w * r.x + l.x * r.w + l.y * r.z - l.z * r.y,
			l.w * r.y + l.y * r.w + l.z * r.x - l.x * r.z,
			l.w * r.z + l.z * r.w + l.x * r.y - l.y * r.x,
			l.w * r.w - l.x * r.x - l.y * r.y - l.z * r.z);
		public static Vector3 operator *(Quaternion q, Vector3 p)
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * p.x + (xy - wz) * p.y + (xz + wy) * p.z,
				(xy + wz) * p.x + (1f - (xx + zz)) * p.y + (yz - wx) * p.z,
				(xz - wy) * p.x + (yz + wx) * p.y + (1f - (xx + yy)) * p.z);
		}
		public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
		public override bool Equals(object o) => o is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		public override string ToString() => string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);

		internal static Quaternion Normalize(Quaternion q)
		{
			float m = (float)Math.Sqrt(Dot(q, q));
			return m < 1E-05f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			float h = angle * Rad * 0.5f, s = (float)Math.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}
		public static Quaternion Euler(float ex, float ey, float ez) => EulerRad(ex * Rad, ey * Rad, ez * Rad);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
		// the old radian forms
		public static Quaternion EulerAngles(Vector3 e) => EulerRad(e.x, e.y, e.z);
		public static Quaternion EulerRotation(Vector3 e) => EulerRad(e.x, e.y, e.z);
		public Vector3 ToEuler() => ToEulerRad();
		public Vector3 ToEulerAngles() => ToEulerRad();
		static Quaternion EulerRad(float ex, float ey, float ez)
		{
			float cx = (float)Math.Cos(ex * 0.5f), sx = (float)Math.Sin(ex * 0.5f);
			float cy = (float)Math.Cos(ey * 0.5f), sy = (float)Math.Sin(ey * 0.5f);
			float cz = (float)Math.Cos(ez * 0.5f), sz = (float)Math.Sin(ez * 0.5f);
			return new Quaternion(0f, sy, 0f, cy) * new Quaternion(sx, 0f, 0f, cx) * new Quaternion(0f, 0f, sz, cz);
		}
		// Euler angles in radians of this rotation (Y * X * Z order), each in [0, 2pi)
		Vector3 ToEulerRad()
		{
			Quaternion q = Normalize(this);
			float sinx = 2f * (q.w * q.x - q.y * q.z);
			float ex, ey, ez;
			if (Math.Abs(sinx) > 0.99999f)
			{
				ex = (float)(Math.PI / 2) * Math.Sign(sinx);
				ey = (float)Math.Atan2(-2f * (q.x * q.z - q.w * q.y), 1f - 2f * (q.y * q.y + q.z * q.z));
				ez = 0f;
			}
			else
			{
				ex = (float)Math.Asin(sinx);
				ey = (float)Math.Atan2(2f * (q.x * q.z + q.w * q.y), 1f - 2f * (q.x * q.x + q.y * q.y));
				ez = (float)Math.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z));
			}
			return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
		}
		static float Wrap(float a) { float t = (float)(2 * Math.PI); a %= t; if (a < 0f) a += t; return a; }
		public Vector3 eulerAngles
		{
			get { Vector3 r = ToEulerRad() * Deg; return new Vector3(Wrap360(r.x), Wrap360(r.y), Wrap360(r.z)); }
			set { this = Euler(value); }
		}
		static float Wrap360(float a) { a %= 360f; if (a < 0f) a += 360f; return a >= 359.9999f ? 0f : a + 0f; }
		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			if (forward.sqrMagnitude < 1E-10f) return identity;
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(up, f);
			if (r.sqrMagnitude < 1E-10f) return FromToRotation(Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0f) { float s = (float)Math.Sqrt(tr + 1f) * 2f; q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s); }
			else if (m00 > m11 && m00 > m22) { float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f; q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
			else if (m11 > m22) { float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f; q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s); }
			else { float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f; q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s); }
			return Normalize(q);
		}
		static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized, b = to.normalized;
			float d = Vector3.Dot(a, b);
			if (d < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1E-06f) axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			float d = Dot(a, b);
			if (d < 0f) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			if (d > 0.9995f) return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
			float th = (float)Math.Acos(d), s = (float)Math.Sin(th);
			float wa = (float)Math.Sin((1f - t) * th) / s, wb = (float)Math.Sin(t * th) / s;
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}
	}
}
