/*
 * Mutable double-precision 3D vector, serialised to JSON by a custom converter. The operators,
 * Dot, Cross and AngleTo each build new values from their inputs, while Normalize rewrites the
 * instance it is called on. Transform lifts the vector to a Vector4D with w set to 0 and keeps
 * only the X, Y and Z of the product.
 */
using DorvoTor.Geometry.Converters.JsonNewtonsoft;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;
using Newtonsoft.Json;

namespace DorvoTor.Geometry.Primitives
{
    [JsonConverter(typeof(Vector3DJsonConverter))]
    public struct Vector3D : ITransformable<Vector3D>
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Components are a minus b, so the vector runs from b to a: a=(3,2,1) and b=(1,1,1) give
        /// (2,1,0).
        /// </summary>
        public Vector3D(Point3D a, Point3D b)
        {
            X = a.X - b.X;
            Y = a.Y - b.Y;
            Z = a.Z - b.Z;
        }

        /// <summary>
        /// NaN never equals itself, so test for this value with double.IsNaN rather than ==.
        /// </summary>
        public static Vector3D Invalid { get { return new Vector3D(double.NaN, double.NaN, double.NaN); } }
        public static Vector3D XAxis { get { return new Vector3D(1, 0, 0); } }
        public static Vector3D YAxis { get { return new Vector3D(0, 1, 0); } }
        public static Vector3D ZAxis { get { return new Vector3D(0, 0, 1); } }

        public static Vector3D operator *(Vector3D vector, double scalar)
        {
            return new Vector3D(vector.X * scalar, vector.Y * scalar, vector.Z * scalar);
        }

        public static Vector3D operator *(double scalar, Vector3D vector)
        {
            return vector * scalar;
        }

        public static Vector3D operator +(Vector3D vector1, Vector3D vector2)
        {
            return new Vector3D(vector1.X + vector2.X, vector1.Y + vector2.Y, vector1.Z + vector2.Z);
        }

        public static Vector3D operator -(Vector3D vector)
        {
            return new Vector3D(-vector.X, -vector.Y, -vector.Z);
        }

        /// <summary>
        /// Doubles do not throw on a zero divisor; the components become infinity or NaN instead.
        /// </summary>
        public static Vector3D operator /(Vector3D vector, double t)
        {
            return new Vector3D(vector.X / t, vector.Y / t, vector.Z / t);
        }

        public readonly double GetLength()
        {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        /// <summary>
        /// Divides this instance in place and also returns a copy; when called on a temporary, only
        /// the returned value keeps the change. For example, (3,0,4) has length 5 and becomes
        /// (0.6,0,0.8).
        /// </summary>
        public Vector3D Normalize()
        {
            double length = this.GetLength();
            if (length == 0)
            {
                throw new InvalidOperationException("Cannot normalize a zero vector.");
            }

            X /= length;
            Y /= length;
            Z /= length;

            return this;
        }

        public readonly double DotProduct(Vector3D other)
        {
            return Dot(this, other);
        }

        public readonly double AngleTo(Vector3D other)
        {
            // Gives the unsigned angle in radians, from 0 to π, using the cross length and the dot
            // product; XAxis to YAxis gives atan2(1,0), which is π/2.
            return Math.Atan2(Cross(this, other).GetLength(), Dot(this, other));
        }

        public static double Dot(Vector3D a, Vector3D b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        public static Vector3D Cross(Vector3D a, Vector3D b)
        {
            // Right-handed order: Cross(XAxis, YAxis) gives ZAxis.
            return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public readonly Vector3D Transform(Matrix3D matrix)
        {
            var r = matrix * new Vector4D(this.X, this.Y, this.Z, 0);

            return new Vector3D(r.X, r.Y, r.Z);
        }

        public override readonly string ToString()
        {
            return $"({X}, {Y}, {Z})";
        }
    }
}
