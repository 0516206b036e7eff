/*
 * Flattens a mixed list of arcs and single points into one polyline in list order: each Arc2D adds
 * the pointsCount + 1 points of its own ToPolyline2D, and each Point2D adds itself.
 */
using System;
using System.Collections.Generic;

namespace DorvoTor.Geometry.Primitives
{
    public class ArcCurve2D
    {
        public List<IArcCurve2DElement> Elements { get; } = new List<IArcCurve2DElement>();

        public Polyline2D ToPolyline2D(int pointsCount)
        {
            List<Point2D> points = new List<Point2D>();
            foreach (var element in Elements)
            {
                // Points are appended as they come, with no merging where an arc end meets the
                // next element; an empty Elements list passes an empty point list, and any other
                // element type throws.
                switch (element)
                {
                    case Arc2D arc:
                        points.AddRange(arc.ToPolyline2D(pointsCount).Points);
                        break;
                    case Point2D point:
                        points.Add(point);
                        break;
                    default:
                        throw new InvalidOperationException($"ArcCurve2D can only contain {nameof(Point2D)} or {nameof(Arc2D)} elements.");
                };
            }
            return new Polyline2D(points);
        }
    }

}
