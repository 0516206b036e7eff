/*
 * Point2D is a mutable 2D point whose X and Y use NaN to mark an invalid point. Its operators pair
 * it with Vector2D: a point plus or minus a vector gives a point, and a point minus a point gives
 * a vector. Equality, through both the operators and Equals, goes through IsDuplicate with the
 * shared precise tolerance, so equal points need not have identical coordinates. The centered
 * Reproject chains Transform, the delegate-based Reproject and Transform again.
 */
using DorvoTor.Common;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Converters.JsonNewtonsoft;
using DorvoTor.Geometry.Extensions;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;
using Newtonsoft.Json;

namespace DorvoTor.Geometry.Primitives
{
    [JsonConverter(typeof(Point2DJsonConverter))]
    public struct Point2D : ITransformable<Point2D>, IReprojectable<Point2D>, IEquatable<Point2D>, IArcCurve2DElement
    {
        private static readonly double _tolerance = Constants.PRECISE_TOLERANCE;

        public double X { get; set; }
        public double Y { get; set; }
        public static Point2D Origin { get; } = new Point2D(0, 0);
        public readonly bool IsValid { get { return !double.IsNaN(X) && !double.IsNaN(Y); } }
        /// <summary>
        /// Goes through the parameterless constructor, so both coordinates are NaN;
        /// default(Point2D), such as a fresh array element, skips that constructor and is (0, 0),
        /// which IsValid accepts.
        /// </summary>
        public static Point2D Invalid { get { return new Point2D(); } }

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Point2D()
        {
            X = double.NaN;
            Y = double.NaN;
            
        }
        public static Point2D operator +(Point2D pt, Vector2D vector)
        {
            return new Point2D(pt.X + vector.X, pt.Y + vector.Y);
        }
        public static Point2D operator -(Point2D pt, Vector2D vector)
        {
            return new Point2D(pt.X - vector.X, pt.Y - vector.Y);
        }
        public static Vector2D operator -(Point2D pt1, Point2D pt2)
        {
            return new Vector2D(pt1.X - pt2.X, pt1.Y - pt2.Y);
        }
        public static bool operator ==(Point2D pt1, Point2D pt2)
        {
            return pt1.IsDuplicate(pt2, _tolerance);
        }

        public static bool operator !=(Point2D pt1, Point2D pt2)
        {
            return !pt1.IsDuplicate(pt2, _tolerance);
        }

        public readonly double DistanceTo(Point2D point2)
        {
            // Returns NaN instead of a distance when either point has a NaN coordinate.
            if (!point2.IsValid || !IsValid) return double.NaN;
            double dx = point2.X - X;
            double dy = point2.Y - Y;
            return System.Math.Sqrt(dx * dx + dy * dy);
        }

        public readonly double DistanceSquaredTo(Point2D other)
        {
            double dx = X - other.X;
            double dy = Y - other.Y;
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// Each axis is checked on its own, a square window rather than a circle: with tolerance
        /// 0.1, (0, 0) and (0.1, 0.1) are duplicates although they lie about 0.141 apart. Any NaN
        /// makes every comparison false, so an invalid point is never a duplicate of anything,
        /// itself included.
        /// </summary>
        public readonly bool IsDuplicate(Point2D other, double tolerance)
        {
            return X <= other.X + tolerance && X >= other.X - tolerance && Y <= other.Y + tolerance && Y >= other.Y - tolerance;
        }

        public readonly Point2D Transform(Matrix3D m)
        {
            // Lifts the point to homogeneous form with z = 0 and w = 1 so the matrix's translation
            // applies; only X and Y of the product are kept, with no division by its w.
            Vector4D v = new Vector4D(X, Y, 0, 1);
            Vector4D w = m.Multiply(v);
            return new Point2D(w.X, w.Y);
        }

        public double DistanceSquared(Point2D other)
        {
            return Math.Pow(X - other.X, 2) + Math.Pow(Y - other.Y, 2);
        }

        public readonly Point2D Reproject(ReprojectionDelegate reprojectionMethod)
        {
            // The delegate receives X and Y, and Item1 and Item2 of its result become the new
            // coordinates.
            var reprojectedCoordinates = reprojectionMethod.Invoke(X, Y);
            return new Point2D(reprojectedCoordinates.Item1, reprojectedCoordinates.Item2);
        }

        public readonly Point2D Reproject(Point3D currentCenter, Point3D trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            // The point is moved by the To matrix, reprojected with the delegate, then mapped by
            // the Back matrix; CoordinatesConverter builds both matrices from the two centers.
            var transaforms = CoordinatesConverter.GetTransformsToTrueCenterAndBack(currentCenter, trueCenter, reprojectionDelegate);
            
            var pt2D = new Point2D(X, Y);

            var relativePt = pt2D.Transform(transaforms.To);

            var alignedPt = relativePt.Reproject(reprojectionDelegate);

            return alignedPt.Transform(transaforms.Back);
        }

        public readonly bool Equals(Point2D other)
        {
            return IsDuplicate(other, _tolerance);
        }

        public override readonly bool Equals(object obj)
        {
            return obj is Point2D && this == (Point2D)obj;
        }

        public override readonly int GetHashCode()
        {
            // Points equal within the tolerance must hash alike, and no rounding of the coordinates keeps every such pair together.
            return 0;
        }

        public Point3D ToPoint3D()
        {
            return new Point3D(X, Y, 0);
        }

        public double[] ToDoubles()
        {
            return [ X,Y];
        }
    }
}
