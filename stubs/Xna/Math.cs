// Stand-in for MonoGame's API in the editor's net48 build (MonoGame has no net48 build): the
// members the editor and the libraries use. The math types do real math; textures keep their
// pixels; the ContentManager reads the placeholder .xnb files; GraphicsDevice and SpriteBatch
// draw nothing (no renderer is rebuilt). See README.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
        public static Vector2 Zero { get { return new Vector2(0, 0); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
        public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.X * f, a.Y * f); }
        public static Vector2 operator /(Vector2 a, float f) { return new Vector2(a.X / f, a.Y / f); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Vector2 && (Vector2)obj == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode(); }
        public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y)); }
        public static Vector2 Normalize(Vector2 v) { return v / Distance(v, Zero); }
        public static Vector2 Transform(Vector2 v, Matrix m)
        {
            return new Vector2(v.X * m.M11 + v.Y * m.M21 + m.M41, v.X * m.M12 + v.Y * m.M22 + m.M42);
        }
        public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
    }

    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(Vector2 v, float z) : this(v.X, v.Y, z) { }
        public static Vector3 Zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.X * f, a.Y * f, a.Z * f); }
        public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.X / f, a.Y / f, a.Z / f); }
        public void Normalize() { this = Normalize(this); }
        public static Vector3 Normalize(Vector3 v) { return v / (float)Math.Sqrt(v.X * v.X + v.Y * v.Y + v.Z * v.Z); }
    }

    public struct Point
    {
        public int X, Y;
        public Point(int x, int y) { X = x; Y = y; }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
        public int Left { get { return X; } }
        public int Right { get { return X + Width; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }
        public Point Center { get { return new Point(X + Width / 2, Y + Height / 2); } }
        public bool Contains(Point p) { return p.X >= X && p.X < Right && p.Y >= Y && p.Y < Bottom; }
        public bool Contains(Rectangle r) { return r.X >= X && r.Right <= Right && r.Y >= Y && r.Bottom <= Bottom; }
        public bool Intersects(Rectangle r) { return r.Left < Right && Left < r.Right && r.Top < Bottom && Top < r.Bottom; }
        public static Rectangle Intersect(Rectangle a, Rectangle b)
        {
            if (!a.Intersects(b)) return new Rectangle();
            int x = Math.Max(a.X, b.X), y = Math.Max(a.Y, b.Y);
            return new Rectangle(x, y, Math.Min(a.Right, b.Right) - x, Math.Min(a.Bottom, b.Bottom) - y);
        }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Width:" + Width + " Height:" + Height + "}"; }
    }

    public struct Color
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) : this() { R = Clamp(r); G = Clamp(g); B = Clamp(b); A = Clamp(a); }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) : this((int)(r * 255 + 0.5f), (int)(g * 255 + 0.5f), (int)(b * 255 + 0.5f), (int)(a * 255 + 0.5f)) { }
        public Color(Vector3 v) : this(v.X, v.Y, v.Z) { }
        static byte Clamp(int v) { return (byte)Math.Max(0, Math.Min(255, v)); }
        public Vector3 ToVector3() { return new Vector3(R / 255f, G / 255f, B / 255f); }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color DimGray { get { return new Color(105, 105, 105); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color LightBlue { get { return new Color(173, 216, 230); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
    }

    /// <summary>A 4x4 matrix, row vectors (XNA's convention).</summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        float[] ToArray() { return new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 }; }

        static Matrix FromArray(float[] a)
        {
            return new Matrix { M11 = a[0], M12 = a[1], M13 = a[2], M14 = a[3], M21 = a[4], M22 = a[5], M23 = a[6], M24 = a[7],
                M31 = a[8], M32 = a[9], M33 = a[10], M34 = a[11], M41 = a[12], M42 = a[13], M43 = a[14], M44 = a[15] };
        }

        public static Matrix Identity { get { return CreateScale(1); } }

        public static Matrix CreateScale(float scale)
        {
            return new Matrix { M11 = scale, M22 = scale, M33 = scale, M44 = 1 };
        }

        public static Matrix CreateTranslation(Vector3 position)
        {
            return new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1, M41 = position.X, M42 = position.Y, M43 = position.Z };
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            float[] x = a.ToArray(), y = b.ToArray(), r = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += x[i * 4 + k] * y[k * 4 + j];
            return FromArray(r);
        }

        /// <summary>Gauss-Jordan elimination with partial pivoting.</summary>
        public static Matrix Invert(Matrix matrix)
        {
            float[] m = matrix.ToArray(), inv = Identity.ToArray();
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < 4; row++)
                    if (Math.Abs(m[row * 4 + col]) > Math.Abs(m[pivot * 4 + col])) pivot = row;
                for (int k = 0; k < 4; k++)
                {
                    float t = m[col * 4 + k]; m[col * 4 + k] = m[pivot * 4 + k]; m[pivot * 4 + k] = t;
                    t = inv[col * 4 + k]; inv[col * 4 + k] = inv[pivot * 4 + k]; inv[pivot * 4 + k] = t;
                }
                float d = m[col * 4 + col];
                for (int k = 0; k < 4; k++) { m[col * 4 + k] /= d; inv[col * 4 + k] /= d; }
                for (int row = 0; row < 4; row++)
                {
                    if (row == col) continue;
                    float f = m[row * 4 + col];
                    for (int k = 0; k < 4; k++) { m[row * 4 + k] -= f * m[col * 4 + k]; inv[row * 4 + k] -= f * inv[col * 4 + k]; }
                }
            }
            return FromArray(inv);
        }
    }

    public static class MathHelper
    {
        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
    }
}
