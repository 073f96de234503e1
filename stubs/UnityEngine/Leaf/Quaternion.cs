// Stand-in for the Unity engine's Quaternion (not Unity's code): unit quaternions in Unity's left-handed
// frame, Euler angles in degrees applied Z, then X, then Y.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Builds rotations from Euler angles, an angle and axis, two directions or a rotation matrix,
    /// composes them by multiplication and rotates vectors with them; eulerAngles reads the angles
    /// back from the same Y, X, Z matrix that Euler builds.
    /// </summary>
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>Angles in degrees, each in 0..360, such that Euler(eulerAngles) gives back this rotation.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                // Rows of the rotation matrix R = Ry * Rx * Rz that the angles are read from.
                float xx = x * x, yy = y * y, zz = z * z;
                float m00 = 1f - 2f * (yy + zz), m02 = 2f * (x * z + w * y);
                float m10 = 2f * (x * y + w * z), m11 = 1f - 2f * (xx + zz), m12 = 2f * (y * z - w * x);
                float m20 = 2f * (x * z - w * y), m22 = 1f - 2f * (xx + yy);
                double ax, ay, az;
                if (Math.Abs(m12) < 0.999999f)
                {
                    ax = Math.Asin(-m12);
                    ay = Math.Atan2(m02, m22);
                    az = Math.Atan2(m10, m11);
                }
                else
                {
                    // Gimbal lock: looking straight up or down; the roll is folded into the yaw.
                    ax = m12 < 0f ? Math.PI / 2 : -Math.PI / 2;
                    ay = Math.Atan2(-m20, m00);
                    az = 0;
                }
                return new Vector3(WrapDegrees(ax), WrapDegrees(ay), WrapDegrees(az));
            }
        }

        private static float WrapDegrees(double radians)
        {
            var degrees = (float) (radians * (180.0 / Math.PI)) % 360f;
            if (degrees <= 0f)
            {
                degrees += 360f;
            }
            return degrees >= 360f ? 0f : degrees;
        }

        public Quaternion normalized
        {
            get
            {
                var m = (float) Math.Sqrt(Dot(this, this));
                return m < Mathf.Epsilon ? identity : new Quaternion(x / m, y / m, z / m, w / m);
            }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var n = axis.normalized;
            if (n == Vector3.zero)
            {
                return identity;
            }
            var half = angle * Mathf.Deg2Rad * 0.5;
            var s = (float) Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float) Math.Cos(half));
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        /// <summary>The rotation whose forward (z) axis is along forward, and whose up (y) axis lies as near upwards as it can.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            var f = forward.normalized;
            // A zero forward gives identity silently in this stub; Unity also logs "Look rotation
            // viewing vector is zero".
            if (f == Vector3.zero)
            {
                return identity;
            }
            var r = Vector3.Cross(upwards, f).normalized;
            if (r == Vector3.zero)
            {
                return FromToRotation(Vector3.forward, f);
            }
            var u = Vector3.Cross(f, r);
            return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
        }

        private static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12,
            float m20, float m21, float m22)
        {
            var trace = m00 + m11 + m22;
            float s;
            if (trace > 0f)
            {
                s = (float) Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s).normalized;
            }
            if (m00 > m11 && m00 > m22)
            {
                s = (float) Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s).normalized;
            }
            if (m11 > m22)
            {
                s = (float) Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s).normalized;
            }
            s = (float) Math.Sqrt(1f + m22 - m00 - m11) * 2f;
            return new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s).normalized;
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            var axis = Vector3.Cross(fromDirection, toDirection);
            var angle = Vector3.Angle(fromDirection, toDirection);
            if (axis.sqrMagnitude > 1e-12f)
            {
                return AngleAxis(angle, axis);
            }
            if (angle < 90f)
            {
                return identity;
            }
            // Opposite directions: half a turn around any axis perpendicular to them.
            var perpendicular = Vector3.Cross(fromDirection, Vector3.right);
            if (perpendicular.sqrMagnitude < 1e-12f)
            {
                perpendicular = Vector3.Cross(fromDirection, Vector3.up);
            }
            return AngleAxis(180f, perpendicular);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            var n = Dot(q, q);
            return n < Mathf.Epsilon ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        /// <summary>The point rotated by the rotation.</summary>
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            var u = new Vector3(rotation.x, rotation.y, rotation.z);
            var t = 2f * Vector3.Cross(u, point);
            return point + rotation.w * t + Vector3.Cross(u, t);
        }
    }
}
