/*
 * 2D vector value with arithmetic operators, length and normalization, dot and cross products,
 * rotations and angle tests; JSON reading and writing go through Vector2DJsonConverter. NaN marks
 * a vector as unset: both Invalid and new Vector2D() give NaN components, and IsValid checks for
 * them.
 */
using DorvoTor.Geometry.Converters.JsonNewtonsoft;
using DorvoTor.Geometry.Enums;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;
using Newtonsoft.Json;

namespace DorvoTor.Geometry.Primitives
{
    [JsonConverter(typeof(Vector2DJsonConverter))]
    public struct Vector2D : ITransformable<Vector2D>
    {
        public double X { get; set; }
        public double Y { get; set; }

        /// <summary>
        /// C# skips this constructor for default(Vector2D) and for array elements, which stay at
        /// (0, 0) and so count as valid.
        /// </summary>
        public Vector2D()
        {
            X = double.NaN;
            Y = double.NaN;
        }

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public static Vector2D Invalid { get { return new Vector2D(double.NaN, double.NaN); } }
        public static Vector2D XAxis { get { return new Vector2D(1, 0); } }
        public static Vector2D YAxis { get { return new Vector2D(0, 1); } }

        public readonly bool IsValid { get { return double.IsNaN(X) == false && double.IsNaN(Y) == false; } }

        public static Vector2D operator *(Vector2D vector, double scalar)
        {
            return new Vector2D(vector.X * scalar, vector.Y * scalar);
        }

        public static Vector2D operator *(double scalar, Vector2D vector)
        {
            return vector * scalar; // can call above
        }

        public static Vector2D operator -(Vector2D vector1, Vector2D vector2)
        {
            return new Vector2D(vector1.X - vector2.X, vector1.Y - vector2.Y);
        }

        public static Vector2D operator +(Vector2D vector1, Vector2D vector2)
        {
            return new Vector2D(vector1.X + vector2.X, vector1.Y + vector2.Y);
        }

        public static Vector2D operator -(Vector2D vector)
        {
            return new Vector2D(-vector.X, -vector.Y);
        }

        public static Vector2D operator /(Vector2D vector, double t)
        {
            // Dividing by 0 follows IEEE rules and gives infinite or NaN components instead of
            // throwing.
            return new Vector2D(vector.X / t, vector.Y / t);
        }

        public readonly Vector3D ToVector3D()
        {
            return new Vector3D(this.X, this.Y, 0);
        }

        public readonly double GetLength()
        {
            // For (3, 4) this gives sqrt(9 + 16) = 5.
            return Math.Sqrt(Math.Pow(X, 2) + Math.Pow(Y, 2));
        }

        /// <summary>
        /// Scales this vector in place to length 1 and returns it; a NaN length is not 0, so it
        /// passes the check and yields NaN components.
        /// </summary>
        public Vector2D Normalize()
        {
            double length = this.GetLength();
            if (length == 0)
            {
                throw new InvalidOperationException("Cannot normalize a zero vector.");
            }

            X /= length;
            Y /= length;

            return this;
        }

        public readonly double Dot(Vector2D other)
        {
            return this.X * other.X + this.Y * other.Y;
        }

        /// <summary>
        /// The z part of the 3D cross product: positive when other lies counterclockwise from this,
        /// 0 when the two are collinear.
        /// </summary>
        public readonly double Cross(Vector2D other)
        {
            return X * other.Y - Y * other.X;
        }

        public readonly Vector2D Reverse(Vector2D v)
        {
            // Returns this vector negated, the same as unary minus.
            return new Vector2D(-this.X, -this.Y);
        }

        public readonly Vector2D Transform(Matrix3D matrix)
        {
            // w is 0 so that, with a homogeneous matrix, translation has no effect on a direction;
            // z goes in as 0 and is dropped from the result.
            var r = matrix * new Vector4D(this.X, this.Y, 0, 0);

            return new Vector2D(r.X, r.Y);
        }

        public readonly Vector2D Rotate(double radians)
        {
            // Positive angles turn counterclockwise: (1, 0) rotated by pi/2 gives about (0, 1).
            var cos = Math.Cos(radians);
            var sin = Math.Sin(radians);

            var nx = this.X * cos - this.Y * sin;
            var ny = this.X * sin + this.Y * cos;

            return new Vector2D(nx, ny);
        }

        public Vector2D Rotate90XYPlaneClockwise()
        {
            // (1, 0) becomes (0, -1); the counterclockwise version below gives (0, 1).
            return new Vector2D(this.Y, -this.X);
        }

        public Vector2D Rotate90XYPlaneCounterClockwise()
        {
            return new Vector2D(-this.Y, this.X);
        }

        public readonly double GetAngleToXAxis()
        {
            return Math.Atan2(this.Y, this.X); // this returns the angles in -Pi,Pi because it uses both x,y signs to determine the correct quadrant
        }

        public readonly double AngleTo(Vector2D other)
        {
            var dotProduct = this.X * other.X + this.Y * other.Y;
            // Signed angle from this to other in the range -pi to pi, positive counterclockwise:
            // (1, 0) to (0, 1) gives atan2(1, 0) = pi/2, and the other way gives -pi/2.
            return Math.Atan2(this.X * other.Y - this.Y * other.X, dotProduct);
        }

        public readonly Prallelity IsParallelTo(Vector2D v2, double angleTolerance)
        {
            var crossProduct = this.X * v2.Y - this.Y * v2.X;
            var lengthProduct = GetLength() * v2.GetLength();
            // The ratio is the absolute sine of the angle between the vectors, so angleTolerance
            // is a sine limit, close to radians for small angles; a zero-length vector makes it
            // 0/0 = NaN, the test fails, and NotParallel results.
            if (Math.Abs(crossProduct / lengthProduct) <= angleTolerance)
            {
                // For (1, 0) against (-2, 0.01) the ratio is about 0.005, so with tolerance 0.01
                // the test passes and the dot product of -2 makes it AntiParallel.
                if (this.Dot(v2) > 0)
                    return Prallelity.Parallel;
                return Prallelity.AntiParallel;
            }
            return Prallelity.NotParallel;
        }
    }
}
