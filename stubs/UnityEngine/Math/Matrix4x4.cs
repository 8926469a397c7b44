// Stand-in for UnityEngine.Matrix4x4 (Unity's engine is not available here): only what the game and the engine stand-in use.
using System;

namespace UnityEngine
{
    // Field mRC is row R, column C; vectors are columns (p' = M * p), as in Unity.
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            var m = new Matrix4x4();
            m.m00 = (1f - 2f * (yy + zz)) * s.x;
            m.m10 = 2f * (xy + wz) * s.x;
            m.m20 = 2f * (xz - wy) * s.x;
            m.m01 = 2f * (xy - wz) * s.y;
            m.m11 = (1f - 2f * (xx + zz)) * s.y;
            m.m21 = 2f * (yz + wx) * s.y;
            m.m02 = 2f * (xz + wy) * s.z;
            m.m12 = 2f * (yz - wx) * s.z;
            m.m22 = (1f - 2f * (xx + yy)) * s.z;
            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            float[] x = a.ToArray();
            float[] y = b.ToArray();
            var r = new float[16];
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += x[row * 4 + k] * y[k * 4 + col];
                    }
                    r[row * 4 + col] = sum;
                }
            }
            return FromArray(r);
        }

        // Gauss-Jordan elimination with partial pivoting; a singular matrix gives the zero matrix.
        public Matrix4x4 inverse
        {
            get
            {
                float[] src = ToArray();
                var a = new double[4, 8];
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        a[r, c] = src[r * 4 + c];
                    }
                    a[r, 4 + r] = 1.0;
                }
                for (int col = 0; col < 4; col++)
                {
                    int pivot = col;
                    for (int r = col + 1; r < 4; r++)
                    {
                        if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                        {
                            pivot = r;
                        }
                    }
                    if (a[pivot, col] == 0.0)
                    {
                        return new Matrix4x4();
                    }
                    if (pivot != col)
                    {
                        for (int c = 0; c < 8; c++)
                        {
                            double t = a[col, c];
                            a[col, c] = a[pivot, c];
                            a[pivot, c] = t;
                        }
                    }
                    double inv = 1.0 / a[col, col];
                    for (int c = 0; c < 8; c++)
                    {
                        a[col, c] *= inv;
                    }
                    for (int r = 0; r < 4; r++)
                    {
                        if (r != col && a[r, col] != 0.0)
                        {
                            double f = a[r, col];
                            for (int c = 0; c < 8; c++)
                            {
                                a[r, c] -= f * a[col, c];
                            }
                        }
                    }
                }
                var result = new float[16];
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        result[r * 4 + c] = (float)a[r, 4 + c];
                    }
                }
                return FromArray(result);
            }
        }

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(
                m00 * v.x + m01 * v.y + m02 * v.z,
                m10 * v.x + m11 * v.y + m12 * v.z,
                m20 * v.x + m21 * v.y + m22 * v.z);
        }

        private float[] ToArray()
        {
            return new[]
            {
                m00, m01, m02, m03,
                m10, m11, m12, m13,
                m20, m21, m22, m23,
                m30, m31, m32, m33,
            };
        }

        private static Matrix4x4 FromArray(float[] a)
        {
            var m = new Matrix4x4();
            m.m00 = a[0]; m.m01 = a[1]; m.m02 = a[2]; m.m03 = a[3];
            m.m10 = a[4]; m.m11 = a[5]; m.m12 = a[6]; m.m13 = a[7];
            m.m20 = a[8]; m.m21 = a[9]; m.m22 = a[10]; m.m23 = a[11];
            m.m30 = a[12]; m.m31 = a[13]; m.m32 = a[14]; m.m33 = a[15];
            return m;
        }
    }
}
