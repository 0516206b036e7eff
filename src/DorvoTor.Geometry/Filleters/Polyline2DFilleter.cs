/*
 * Builds an ArcCurve2D that rounds the corners of a 2D polyline, one circular fillet arc per
 * corner. Run passes each vertex and its two neighbours to CalculateFilletArc2D, which shrinks the
 * requested radius so the arc fits within half of each adjoining segment. A closed polyline also
 * gets a fillet at index 0, with the second-to-last point as its predecessor.
 */
using DorvoTor.Geometry.Primitives;
using System;
using System.Linq;

namespace DorvoTor.Geometry.Filleters
{
    public static class Polyline2DFilleter
    {
        public static ArcCurve2D Run(Polyline2D pl, double radius)
        {
            var arcCurve = new ArcCurve2D();

            var points = pl.Points;

            if (pl.IsClosed)
            {
                // The curve of a closed polyline starts and ends at the midpoint between the first
                // and second-to-last points.
                var start = new Line2D(points[0], points[points.Count - 2]).GetMiddle();
                arcCurve.Start = start;
                arcCurve.End = start;


                var arc_to_add = CalculateFilletArc2D(
                    radius,
                    points[points.Count - 2], 
                    points[0], 
                    points[1]);

                arcCurve.Arcs.Add(arc_to_add);
            }
            else
            {
                arcCurve.Start = pl.Start;
                arcCurve.End = pl.End;
            }


            // Only interior vertices are visited, so fewer than three points add no arcs here.
            for (int i = 1; i < pl.Points.Count - 1; i++)
            {
                var arc_to_add = CalculateFilletArc2D(
                    radius,
                    points[i - 1], points[i], points[i + 1]);

                arcCurve.Arcs.Add(arc_to_add);
            }


            return arcCurve;
        }

        private static Arc2D CalculateFilletArc2D(double radius, Point2D prev, Point2D curr, Point2D next)
        {
            var dirCurrPrev = (prev - curr);
            var dirCurrNext = (next - curr);

            var dirCurrPrev_normalized = dirCurrPrev.Normalize();
            var dirCurrNext_normalized = dirCurrNext.Normalize();

            var angleVertexRadians = dirCurrPrev_normalized.AngleTo(dirCurrNext_normalized);
            var angleHalf = -angleVertexRadians / 2.0;

            // Largest radius whose tangent point stays at or before the segment's midpoint:
            // half-length times tan of the half angle. Example: a right angle with 4-unit legs
            // gives 2·tan45° = 2, so a radius of 5 is clamped to 2.
            var tangentLegNext = System.Math.Abs((next.DistanceTo(curr) / 2) * System.Math.Tan(-angleHalf));
            var tangentLegPrev = System.Math.Abs((prev.DistanceTo(curr) / 2) * System.Math.Tan(-angleHalf));

            var tangentLeg = System.Math.Min(tangentLegNext, tangentLegPrev);
            var radiusTemp = radius;

            if (radiusTemp > tangentLeg)
                radiusTemp = tangentLeg;

            // Distance from vertex to centre is radius / sin(half angle); with radius 2 at a right
            // angle that is about 2.83.
            var filletHypotenuse = radiusTemp / System.Math.Sin(angleHalf);

            var directionToArcCenter = (dirCurrNext_normalized.Rotate(angleHalf)) * filletHypotenuse;
            if (angleVertexRadians > 0)
                directionToArcCenter = -directionToArcCenter;

            var arcCenter = curr + directionToArcCenter;
            if (angleVertexRadians < 0)
                directionToArcCenter = -directionToArcCenter;

            var angleDirectionToArcCenter = Vector2D.XAxis.AngleTo(directionToArcCenter);
            var angArrowheadStart = (System.Math.PI / 2 - angleHalf);

            // Start and end angles lie symmetrically around the centre direction, offset by π/2
            // minus angleHalf.
            var angleStart = angleDirectionToArcCenter - angArrowheadStart;
            var angleEnd = angleDirectionToArcCenter + angArrowheadStart;

            if (angleVertexRadians > 0)
                angleEnd = angleEnd - 2 * System.Math.PI;

            return new Arc2D(arcCenter, radiusTemp, angleStart, angleEnd);
        }

        public static double RadiansToDegrees(double radians)
        {
            // Example: π radians gives 180.
            return radians * (180.0 / System.Math.PI);
        }
    }
}
