/*
 * Computes crossing points between two straight segments, between a segment and a polyline,
 * between pairs of polylines and within a single polyline. HasIntersection underlies all of these:
 * it gives the crossing as a fraction along each segment. The polyline methods add the segment
 * index to that fraction and skip segment pairs whose bounding rectangles do not meet.
 */
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Intersect;

public static partial class Intersector
{
    public static bool HasIntersectionPoint(this Line2D lineA, Line2D lineB, out Point2D point2D)
    {
        if (lineA.HasIntersection(lineB, out var ip))
        {
            point2D = lineA.PointAt(ip.ParamA);
            return true;
        }
        point2D = Point2D.Invalid;
        return false;
    }

    public static bool HasIntersection(this Line2D lineA, Line2D lineB, out Intersection intersection)
    {
        var d1 = lineA.ToVector();
        var d2 = lineB.ToVector();

        // The cross product of the two directions is near zero when the segments are parallel or
        // collinear, or when one has zero length. All of these cases are reported as no
        // intersection, even when collinear segments share a stretch.
        var denominator = d1.Cross(d2);

        var tolerance = 0.0000000001;
        if (denominator > -tolerance && denominator < tolerance)
        {
            intersection = Intersection.GetInvalid();
            return false;
        }

        var d0 = lineB.Start - lineA.Start;

        // Example using the usual 2D cross product: A from (0,0) to (2,0) and B from (1,-1) to
        // (1,1) give d1=(2,0), d2=(0,2), a denominator of 4 and d0=(1,-1), so t1=2/4=0.5 and
        // t2=2/4=0.5, which is the point (1,0).
        var t1 = d0.Cross(d2) / denominator;
        var t2 = d0.Cross(d1) / denominator;

        // Both parameters must lie between 0 and 1 inclusive, so segments that only touch at an
        // end point still count as intersecting.
        if (t1 < 0 || t1 > 1 || t2 < 0 || t2 > 1)
        {
            intersection = Intersection.GetInvalid();
            return false;
        }

        intersection = new Intersection(t1, t2);
        return true;
    }

    public static Intersection[] Intersect(this Line2D line, Polyline2D polyline)
    {
        var list = new List<Intersection>();
        var lines = polyline.GetSegments().ToArray();
        for (int i = 0; i < lines.Length; i++)
        {
            var seg = lines[i];
            if (line.HasIntersection(seg, out var intersection))
            {
                // Only the polyline's parameter is offset by the segment index; ParamA stays a
                // fraction along the single line.
                var offset = new Intersection(intersection.ParamA, intersection.ParamB + i);
                list.Add(offset);
            }
        }
        return list.ToArray();
    }


    public static IEnumerable<Intersection> Intersect(this Polyline2D polylineA, Polyline2D polylineB)
    {
        var segsA = polylineA.GetSegments().ToArray();
        var segsB = polylineB.GetSegments().ToArray();

        var boxesA = segsA.Select(o => o.GetBoundingRectangle()).ToArray();
        var boxesB = segsB.Select(o => o.GetBoundingRectangle()).ToArray();

        var aId = 0;
        while (aId < segsA.Length)
        {
            var segA = segsA[aId];
            var boxA = boxesA[aId];
            for (int bId = 0; bId < segsB.Length; bId++)
            {
                var boxB = boxesB[bId];
                if (boxA.Intersects(boxB))
                {
                    var segB = segsB[bId];
                    if (segA.HasIntersection(segB, out var intersection))
                    {
                        // A crossing that falls exactly on a shared vertex can be found by both
                        // neighbouring segments and yielded twice.
                        var valueToAdd = new Intersection(intersection.ParamA + aId, intersection.ParamB + bId);
                        yield return valueToAdd;
                    }
                }
            }
            aId++;
        }
    }

    public static IEnumerable<Point2D> IntersectToPoints(this Polyline2D polylineA, Polyline2D polylineB)
    {
        return Intersect(polylineA, polylineB).Select(o => polylineA.PointAt(o.ParamA));
    }

    public static Point2D[] Intersect(this IEnumerable<Polyline2D> polylines2D)
    {
        return Intersect(polylines2D.ToArray());
    }

    public static Point2D[] Intersect(this Polyline2D[] polylines2D)
    {
        var list = new List<Point2D>();
        for (int i = 0; i < polylines2D.Length; i++)
        {
            var polylineA = polylines2D[i];
            // Starting at i + 1 tests each unordered pair once and never tests a polyline against
            // itself.
            for (int j = i + 1; j < polylines2D.Length; j++)
            {
                var polylineB = polylines2D[j];
                var intersections = polylineA.IntersectToPoints(polylineB);
                list.AddRange(intersections);
            }
        }
        return list.ToArray();
    }

    public static Point2D[] SelfIntersect(this Polyline2D polylines2D)
    {
        var segs = polylines2D.GetSegments().ToArray();
        var boxes = segs.Select(o => o.GetBoundingRectangle()).ToArray();
        var points = new List<Point2D>();
        for (int i = 0; i < segs.Length; i++)
        {
            var seg = segs[i];
            var box = boxes[i];
            // Starting at i + 2 skips the next segment, which shares an end point and would always
            // touch. On a closed polyline the first segment is also not tested against the last,
            // which meets it at the closing vertex.
            for (int j = i + 2; j < (i == 0 && polylines2D.IsClosed ? segs.Length - 1 : segs.Length); j++)
            {
                var otherSeg = segs[j];
                var otherBox = boxes[j];
                if (box.Intersects(otherBox))
                { 
                    if (seg.HasIntersectionPoint(otherSeg, out var point))
                    {
                        points.Add(point);
                    }
                }
            }
        }
        return points.ToArray();
    }
}
