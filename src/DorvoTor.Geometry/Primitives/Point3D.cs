/*
 * Point3D is the 3D counterpart of Point2D: a mutable point whose NaN coordinates mark it invalid,
 * with vector operators, matrix transforms, and reprojection that passes only X and Y through the
 * delegate. The == and != operators compare with a fixed 0.00001 per-axis tolerance, while both
 * Equals overloads use Constants.PRECISE_TOLERANCE. GetBoundingBox gives the point a box under the
 * IBoundingBox contract, and Plane3D returns its origin's box through it.
 */
using DorvoTor.Common;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;
using System;
using Newtonsoft.Json;
using DorvoTor.Geometry.Converters.JsonNewtonsoft;
using DorvoTor.Geometry.Extensions;

namespace DorvoTor.Geometry.Primitives
{
    [JsonConverter(typeof(Point3DJsonConverter))]
    public struct Point3D : ITransformable<Point3D>, IReprojectable<Point3D>, IEquatable<Point3D>, IBoundingBox
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public static Point3D Origin { get; } = new Point3D(0, 0, 0);
        /// <summary>
        /// Built from explicit NaN values; default(Point3D) is (0, 0, 0) instead and counts as
        /// valid.
        /// </summary>
        public static Point3D Invalid { get; } = new Point3D(double.NaN, double.NaN, double.NaN);
        public readonly bool IsValid { get { return !double.IsNaN(X) && !double.IsNaN(Y) && !double.IsNaN(Z); } }

        /// <summary>
        /// Per-axis tolerance used only by == and !=.
        /// </summary>
        private static readonly double _duplicationTolerance = 0.00001;

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point3D()
        {
            X = double.NaN;
            Y = double.NaN;
            Z = double.NaN;
        }

        public static Point3D operator +(Point3D pt, Vector3D vector)
        {
            return new Point3D(pt.X + vector.X, pt.Y + vector.Y, pt.Z + vector.Z);
        }

        /// <summary>
        /// A Vector2D shifts only X and Y; Z is carried over unchanged.
        /// </summary>
        public static Point3D operator +(Point3D pt, Vector2D vector)
        {
            return new Point3D(pt.X + vector.X, pt.Y + vector.Y, pt.Z);
        }

        public static Point3D operator -(Point3D pt, Vector3D vector)
        {
            return new Point3D(pt.X - vector.X, pt.Y - vector.Y, pt.Z - vector.Z);
        }

        public static Vector3D operator -(Point3D pt1, Point3D pt2)
        {
            return new Vector3D(pt1.X - pt2.X, pt1.Y - pt2.Y, pt1.Z - pt2.Z);
        }

        public static bool operator ==(Point3D pt1, Point3D pt2)
        {
            return pt1.IsDuplicate(pt2, _duplicationTolerance);
        }

        public static bool operator !=(Point3D pt1, Point3D pt2)
        {
            return !pt1.IsDuplicate(pt2, _duplicationTolerance);
        }

        public readonly Vector3D ToVector3D()
        {
            return new Vector3D(X, Y, Z);
        }

        public readonly Point3D Transform(Matrix3D m)
        {
            Vector4D v = Vector4D.Create(this);
            // Only X, Y and Z of the product are kept; its W is not divided out.
            Vector4D w = m * v;  
            return new Point3D(w.X, w.Y, w.Z);
        }

        public readonly bool IsDuplicate(Point3D other, double tolerance)
        {
            // Same square-window test as Point2D, extended to Z: points that differ by 0.00001 on
            // all three axes still match under == although they lie about 0.0000173 apart.
            return X <= other.X + tolerance && X >= other.X - tolerance && Y <= other.Y + tolerance && Y >= other.Y - tolerance && Z <= other.Z + tolerance && Z >= other.Z - tolerance;
        }

        public readonly double DistanceTo(Point3D other)
        {
            double dx = other.X - X;
            double dy = other.Y - Y;
            double dz = other.Z - Z;
            // A NaN in any coordinate flows through to a NaN result; there is no explicit validity
            // check.
            return System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public readonly Point2D ToPoint2D()
        {
            return new Point2D(X, Y);
        }

        public readonly Point3D Reproject(ReprojectionDelegate reprojectionMethod)
        {
            // Only X and Y are passed to the delegate; Z is copied into the result as it is.
            var reprojectedCoordinates = reprojectionMethod.Invoke(X, Y);
            return new Point3D(reprojectedCoordinates.Item1, reprojectedCoordinates.Item2, Z);
        }

        public readonly Point3D Reproject(Point3D currentCenter, Point3D trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            // Same round trip as in Point2D: the To matrix, then the delegate, then the Back
            // matrix, so Z can change only through the two transforms.
            var transaforms = CoordinatesConverter.GetTransformsToTrueCenterAndBack(currentCenter, trueCenter, reprojectionDelegate);

            var ptCopy = new Point3D(X, Y, Z);

            var relativePt = ptCopy.Transform(transaforms.To);

            var alignedPt = relativePt.Reproject(reprojectionDelegate);

            return alignedPt.Transform(transaforms.Back);
        }

        public readonly bool Equals(Point3D other)
        {
            return IsDuplicate(other, Constants.PRECISE_TOLERANCE);
        }

        public override readonly bool Equals(object obj)
        {
            return obj is Point3D other && Equals(other);
        }

        public override readonly int GetHashCode()
        {
            // Points equal within the tolerance must hash alike, and no rounding of the coordinates keeps every such pair together.
            return 0;
        }

        public readonly BoundingBox GetBoundingBox()
        {
            // double.Epsilon is the smallest positive double, so for any coordinate of ordinary
            // size X − tol rounds back to X and min equals max; the box widens only for
            // coordinates very near zero.
            var tol = double.Epsilon;

            var min = new Point3D(this.X - tol, this.Y - tol, this.Z - tol);
            var max = new Point3D(this.X + tol, this.Y + tol, this.Z + tol);

            return new BoundingBox(min, max);
        }
    }
}
