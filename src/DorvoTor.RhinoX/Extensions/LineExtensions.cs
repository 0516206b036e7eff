/*
 * Geometry helpers for Rhino lines. They classify two lines as parallel, anti-parallel or neither,
 * find midpoints, turn lines into polylines and vectors, and estimate the largest fillet between
 * two segments. The fillet estimate uses AngleBetweenSegments, which first converts both lines to
 * the library's Vector3D type.
 */
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Primitives;
using DorvoTor.RhinoX.Converters;
using Rhino.Geometry;

using System;
using System.Collections.Generic;
using System.Linq;

namespace DorvoTor.RhinoX.Extensions
{
    public static class LineExtensions
    {
        public enum LineParallelityResult
        {
            NotParallel,
            IsParallel,
            IsAntiParallel
        }

        public static LineParallelityResult IsParallel(this Line line1, Line line2)
        {
            Vector3d vec1 = (line1.To - line1.From);
            Vector3d vec2 = (line2.To - line2.From);
            // IsParallelTo returns 1 for parallel, -1 for anti-parallel and 0 otherwise. Any value
            // other than 0 or 1 falls through to IsAntiParallel.
            int result = vec1.IsParallelTo(vec2, 0.001);

            switch (result)
            {
                case 0: // No
                    return LineParallelityResult.NotParallel;
                case 1: // Yes
                    return LineParallelityResult.IsParallel;
            }

            // Anti-Parallel
            return LineParallelityResult.IsAntiParallel;
        }

        public static Point3d GetCenter(this Line line)
        {
            // Each coordinate is halved before the two halves are added, which gives the midpoint.
            return new Point3d(line.To.X / 2 + line.From.X / 2,
                               line.To.Y / 2 + line.From.Y / 2,
                               line.To.Z / 2 + line.From.Z / 2);
        }

        public static Polyline ToPolyline(this Line line)
        {
            return new Polyline(new Point3d[] { line.From, line.To });
        }

        public static IEnumerable<Polyline> ToPolylines(this IEnumerable<Line> lines)
            => lines.Select(l => l.ToPolyline());

        public static List<Polyline> ToPolylines(this List<Line> lines)
            => lines.Select(l => l.ToPolyline()).ToList();

        public static Vector3d ToVector3d(this Line line) => line.To - line.From;

        public static double MaximumFilletPossible(this Line leftHandSide, Line rightHandSide)
        {
            double angle = leftHandSide.AngleBetweenSegments(rightHandSide);

            // For example, an angle of pi/2 with lengths 3 and 5 gives 3 * tan(pi/4) = 3. Only the
            // shorter segment's length counts.
            return Math.Abs(Math.Min(leftHandSide.Length, rightHandSide.Length) * Math.Tan(angle / 2));
        }

        public static double AngleBetweenSegments(this Line lhs, Line rhs)
        {
            var vector1 = lhs.ToVector3D();
            var vector2 = rhs.ToVector3D();

            // Math.Min(angle, pi - angle) folds the measured angle into the range 0 to pi/2. The
            // sign of the dot product then decides which side of pi/2 the result falls on.
            var angle = Math.Abs(vector1.AngleTo(vector2));

            // Angles between segments need to be between 0 and pi radians
            var completeAngle = Math.Min(angle, Math.PI - angle);

            // A positive dot product gives an obtuse result. For example, vectors 60 degrees apart
            // return 120 degrees, vectors 120 degrees apart return 60 degrees, and perpendicular
            // vectors return 90 degrees.
            if (vector1.DotProduct(vector2) > 0)
            {
                angle = Math.PI - completeAngle;
            }
            else
            {
                angle = completeAngle;
            }

            return angle;
        }

        public static Vector3D ToVector3D(this Line line)
            => line.ToVector3d().ToVector3D();
    }
}
