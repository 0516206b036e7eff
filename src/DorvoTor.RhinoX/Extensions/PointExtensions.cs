/*
 * Point utilities on RhinoCommon types. They cover nearest-point searches over sequences, point
 * clouds and curves, moving and transforming lists, rounding-based duplicate tests, curve division
 * by maximum segment length, greedy polyline ordering, and XY reprojection. FindPolyline chains
 * points by calling GetClosestPointWithIndex on the shrinking remainder. Several searches skip
 * invalid points and report Point3d.Unset or -1 when nothing qualifies.
 */
using Rhino.Geometry;

using System;
using System.Collections.Generic;
using System.Linq;
using DorvoTor.Geometry.Converters;

namespace DorvoTor.RhinoX.Extensions
{
    public static class PointExtensions
    {
        /// <summary>
        /// Invalid points are ignored; an empty or all-invalid group yields Point3d.Unset. OrderBy
        /// is stable, so on ties the earliest point wins.
        /// </summary>
        public static Point3d GetClosestPoint(this Point3d point, IEnumerable<Point3d> searchGroup)
            => searchGroup.Where(pt => pt.IsValid).OrderBy(o => o.DistanceTo(point)).DefaultIfEmpty(Point3d.Unset).First();

        /// <summary>
        /// The index is the position in searchGroup counted before invalid points are filtered, so
        /// it matches the input sequence. When nothing is valid the result is (Unset, -1).
        /// </summary>
        public static (Point3d point, int index) GetClosestPointWithIndex(this Point3d point, IEnumerable<Point3d> searchGroup)
            => searchGroup.Select((pt, i) => (pt, i)).Where(o => o.pt.IsValid).OrderBy(o => o.pt.DistanceTo(point)).DefaultIfEmpty((Point3d.Unset, -1)).First();

        public static List<Point3d> Move(this List<Point3d> points, Vector3d vector)
        {
            // A new list is built, so the input list is left unchanged.
            List<Point3d> outPoints = new List<Point3d>();

            for (int i = 0; i < points.Count; i++)
            {
                var movedPt = points[i] + vector;
                outPoints.Add(movedPt);
            }

            return outPoints;
        }

        public static List<Point3d> Transform(this List<Point3d> points, Transform xform)
        {
            List<Point3d> outPoints = new List<Point3d>();

            for (int i = 0; i < points.Count; i++)
            {
                var transformedPt = xform * points[i];
                outPoints.Add(transformedPt);
            }

            return outPoints;
        }

        public static Point3d GetClosestPointBig(this Point3d point, IEnumerable<Point3d> searchGroup)
        {
            // A new PointCloud is built on every call, so the build cost is paid per lookup.
            var pc = new PointCloud(searchGroup);

            return pc.PointAt(pc.ClosestPoint(point));
        }

        public static List<(double distance, Point3d point)> GetClosestPoints(this Point3d searchPoint, List<Curve> curves)
            => curves.Select(o => o.GetClosestPoint(searchPoint)).Select(o => (o.DistanceTo(searchPoint), o)).OrderBy(o => o.Item1).ToList();

        public static bool IsDuplicate(this Point3d pt1, Point3d pt2)
        {
            // Coordinates are rounded to six decimals before exact comparison. 1.0000001 and
            // 1.0000004 both round to 1.0 and count as duplicates. 1.0000004 and 1.0000006 round
            // to 1.0 and 1.000001 and count as distinct.
            double x1 = pt1.X.Round6(); double y1 = pt1.Y.Round6(); double z1 = pt1.Z.Round6();
            double x2 = pt2.X.Round6(); double y2 = pt2.Y.Round6(); double z2 = pt2.Z.Round6();

            return (x1 == x2 && y1 == y2 && z1 == z2);
        }

        public static double Round6(this double d) => Math.Round(d, 6);

        public static double Round(this double d, int decimals) => Math.Round(d, decimals);

        public static List<Point3d> DivideMaxLength(this Curve curve, double maxLength, CurveEnd includeEnd, double fakeLength = 0)
        {
            int count;
            // The segment count is the length divided by maxLength, rounded up; length 10 with
            // maxLength 3 gives 4. A non-zero fakeLength replaces the measured length only in this
            // count, and the division still spans the real curve.
            if (fakeLength == 0)
            {
                count = (int)Math.Ceiling(curve.GetLength() / maxLength);
            }
            else
            {
                count = (int)Math.Ceiling(fakeLength / maxLength);
            }

            // With ends excluded, an open curve cut into 4 segments yields 3 interior points.
            // includeEnd then adds the start, the end, both or neither.
            curve.DivideByCount(count, false, out var ptsX);
            List<Point3d> outList = new List<Point3d>(ptsX);
            if (includeEnd is CurveEnd.Start)
            {
                outList.Insert(0, curve.PointAtStart);
            }
            else if (includeEnd is CurveEnd.End)
            {
                outList.Add(curve.PointAtEnd);
            }
            else if (includeEnd is CurveEnd.Both)
            {   // if both, augment with first and last pt
                outList.Insert(0, curve.PointAtStart);
                outList.Add(curve.PointAtEnd);
            }

            return outList;
        }

        public static int GetClosestPtIndex(this IEnumerable<Point3d> pts, Point3d testPt)
            => pts.Select((pt, i) => (pt, i, pt.DistanceTo(testPt))).OrderBy(o => o.Item3).First().i;

        public static double GetClosestPtDistance(this IEnumerable<Point3d> pts, Point3d testPt)
            => pts.Select((pt, i) => (pt, i, pt.DistanceTo(testPt))).OrderBy(o => o.Item3).First().Item3;

        public static Point3d[] DeepCopy(this Point3d[] pts)
        {
            int count = pts.Length;
            // Point3d is a struct, so copying the elements gives an array whose values are
            // independent of the source.
            Point3d[] outPts = new Point3d[count];
            for (int i = 0; i < count; i++)
            {
                outPts[i] = pts[i];
            }

            return outPts;
        }

        public static Polyline FindPolyline(List<Point3d> pts, bool isClosed)
        {
            // The ordering is a greedy nearest-neighbour chain from pts[0]: each step takes the
            // remaining point closest to the last one added. For example, (0,0), (5,0), (1,0)
            // becomes (0,0), (1,0), (5,0).
            List<Point3d> remainingPts = new List<Point3d>(pts);
            List<Point3d> outlinePts = new List<Point3d>() { pts[0] };
            remainingPts.RemoveAt(0);

            // Repeat one less time since the starting point was predefined
            for (int i = 0; i < (pts.Count - 1); i++)
            {
                var closestPoint = outlinePts.Last().GetClosestPointWithIndex(remainingPts);
                var point = closestPoint.point;
                var index = closestPoint.index;

                // If every remaining point is invalid, index is -1 and RemoveAt throws. An empty
                // pts already throws at pts[0].
                remainingPts.RemoveAt(index);

                outlinePts.Add(point);
            }

            if (isClosed)
            {
                // For a closed polyline, pts[0] is appended again so the first and last vertices
                // coincide.
                outlinePts.Add(pts[0]);
            }

            return new Polyline(outlinePts);
        }

        public static int GetValidPointsCount(this Point3d[] pts)
        {
            int sum = 0;
            for (int i = 0; i < pts.Length; i++)
            {
                if (pts[i].IsValid) { sum++; }
            }

            return sum;
        }

        public static double[] ToArrayPoint2D(this Point3d pt) => new double[] { pt.X, pt.Y };

        public static Point3d Reproject(this Point3d pt, ReprojectionDelegate reprojectionDelegate)
        {
            // Only X and Y go through the delegate; Z passes through unchanged.
            var xy = reprojectionDelegate(pt.X, pt.Y);
            return new Point3d(xy.x, xy.y, pt.Z);
        }

        public static Point3d GetFirstPointWithinDistance(this IEnumerable<Point3d> points, Point3d referencePoint, double tolerance)
        {
            // Squared distances are compared to avoid a square root. A point exactly at tolerance
            // is rejected, because the test is strict.
            double sqrTolerance = Math.Pow(tolerance, 2);

            foreach (var pt in points)
            {
                if (pt.IsValid && pt.DistanceToSquared(referencePoint) < sqrTolerance)
                {
                    return pt;
                }
            }

            return Point3d.Unset;
        }

        public static int GetFirstPointWithinDistanceIndex(this IEnumerable<Point3d> points, Point3d referencePoint, double tolerance)
        {
            double sqrTolerance = Math.Pow(tolerance, 2);

            // The returned index counts invalid points too, so it refers to positions in the full
            // sequence.
            for (int i = 0; i < points.Count(); i++)
            {
                var pt = points.ElementAt(i);
                if (pt.IsValid && pt.DistanceToSquared(referencePoint) < sqrTolerance)
                {
                    return i;
                }
            }

            return -1;
        }

        public static Point3d ProjectOnDirection(this Point3d point, Vector3d direction)
            => new Point3d(new Vector3d(point).Project(direction));
    }
}
