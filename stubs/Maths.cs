// Stand-in for the Unity engine (not Unity's code): vectors, quaternions, matrices, rects, colours,
// Mathf and Random, as far as the game and the host use them. System.Numerics does the maths.
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static float Angle(Vector2 a, Vector2 b) => Vector3.Angle(a, b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 Num => new N.Vector3(x, y, z);
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => Num.Length();
        /// <summary>
        /// Vectors shorter than 1e-6 become zero here, but Unity's cutoff is 1e-5, so lengths
        /// between the two are normalized only in this stub.
        /// </summary>
        public Vector3 normalized => magnitude < 1e-6f ? zero : this / magnitude;
        public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a.Num, b.Num);
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(N.Vector3.Cross(a.Num, b.Num));
        public static float Angle(Vector3 a, Vector3 b)
        {
            float d = a.magnitude * b.magnitude;
            if (d < 1e-12f) return 0;
            return (float)(System.Math.Acos(System.Math.Clamp(Dot(a, b) / d, -1f, 1f)) * 180 / System.Math.PI);
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator *(float f, Vector3 a) => a * f;
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
        // As in Unity, vectors closer than 1e-5 count as equal.
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => Num.GetHashCode();
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        internal N.Quaternion q;
        internal Quaternion(N.Quaternion q) { this.q = q; }
        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
        // Unity's order: z first, then x, then y.
        public static Quaternion Euler(Vector3 e) =>
            AngleAxis(e.y, Vector3.up) * AngleAxis(e.x, Vector3.right) * AngleAxis(e.z, Vector3.forward);
        public static Quaternion AngleAxis(float degrees, Vector3 axis) =>
            new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.Num), degrees * Mathf.Deg2Rad));
        public static Quaternion Inverse(Quaternion r) => new Quaternion(N.Quaternion.Inverse(r.q));
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            var z = forward.normalized;
            var x = Vector3.Cross(up, z).normalized;
            var y = Vector3.Cross(z, x);
            var m = new N.Matrix4x4(x.x, x.y, x.z, 0, y.x, y.y, y.z, 0, z.x, z.y, z.z, 0, 0, 0, 0, 1);
            return new Quaternion(N.Quaternion.Normalize(N.Quaternion.CreateFromRotationMatrix(m)));
        }
        /// <summary>
        /// The product is normalized here, while Unity multiplies without normalizing.
        /// </summary>
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(N.Quaternion.Normalize(a.q * b.q));
        public static Vector3 operator *(Quaternion r, Vector3 v) => new Vector3(N.Vector3.Transform(v.Num, r.q));
    }

    public struct Matrix4x4
    {
        // Row-vector form of System.Numerics: a point p maps to p * m.
        internal N.Matrix4x4 m;
        internal Matrix4x4(N.Matrix4x4 m) { this.m = m; }
        public static Matrix4x4 identity => new Matrix4x4(N.Matrix4x4.Identity);
        public static Matrix4x4 TRS(Vector3 t, Quaternion r, Vector3 s) =>
            new Matrix4x4(N.Matrix4x4.CreateScale(s.Num) * N.Matrix4x4.CreateFromQuaternion(r.q) * N.Matrix4x4.CreateTranslation(t.Num));
        public Matrix4x4 inverse { get { N.Matrix4x4.Invert(m, out var i); return new Matrix4x4(i); } }
        /// <summary>
        /// There is no division by w, unlike Unity's MultiplyPoint, so only affine matrices such as
        /// TRS give Unity's result.
        /// </summary>
        public Vector3 MultiplyPoint(Vector3 p) => new Vector3(N.Vector3.Transform(p.Num, m));
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
        public bool Contains(Vector2 p) => p.x >= x && p.x < xMax && p.y >= y && p.y < yMax;
        public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
        public static bool operator !=(Rect a, Rect b) => !(a == b);
        public override bool Equals(object o) => o is Rect r && this == r;
        public override int GetHashCode() => (x, y, width, height).GetHashCode();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(System.Math.PI / 180);
        public static float Sin(float f) => (float)System.Math.Sin(f);
        public static float Abs(float f) => System.Math.Abs(f);
        public static float Min(float a, float b) => System.Math.Min(a, b);
        public static int Min(int a, int b) => System.Math.Min(a, b);
        public static float Max(float a, float b) => System.Math.Max(a, b);
        public static float Clamp(float v, float lo, float hi) => System.Math.Clamp(v, lo, hi);
        public static int Clamp(int v, int lo, int hi) => System.Math.Clamp(v, lo, hi);
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static float Floor(float f) => (float)System.Math.Floor(f);
        public static int RoundToInt(float f) => (int)System.Math.Round(f);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);
        public static float Log(float f, float p) => (float)System.Math.Log(f, p);
        /// <summary>
        /// Unity also clamps the result to 0..length, which this stub does not.
        /// </summary>
        public static float Repeat(float t, float length) => t - Floor(t / length) * length;
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static int seed { set { rng = new System.Random(value); } }
        /// <summary>
        /// This never reaches 1, because System.Random.NextDouble excludes it, while Unity's
        /// Random.value can return 1; so Range(float) never returns max here.
        /// </summary>
        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + value * (max - min);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }
}
