/*
 * Finds where two straight segments, or two polylines, lie on top of each other within an angle
 * tolerance and a distance tolerance. Line2DOverlapper does the work for a single pair of
 * segments. The polyline versions split each polyline into segments and skip pairs whose bounding
 * rectangles do not meet. Interval results are moved from segment parameters to polyline
 * parameters by adding the segment index, and Overlap_GetPolylines merges them and trims the input
 * polylines to the merged ranges.
 */
namespace DorvoTor.Geometry.Intersect;

public static partial class Intersector
{
    public static Overlap2D Overlap(this Primitives.Line2D lineA, Primitives.Line2D lineB, double angleTolernace, double distanceFromLineTolerance)
    {
        var overlapper = new Line2DOverlapper(lineA, lineB, angleTolernace, distanceFromLineTolerance);
        return overlapper.Run();
    }

    public static (Mathematics.Interval, Mathematics.Interval) Overlap_GetInterval(this Primitives.Line2D lineA, Primitives.Line2D lineB, double angleTolernace, double distanceFromLineTolerance)
    {
        var overlapper = new Line2DOverlapper(lineA, lineB, angleTolernace, distanceFromLineTolerance);
        return overlapper.Run_GetInterval();
    }

    public static IEnumerable<Overlap2D> Overlap(this Primitives.Polyline2D polylineA, Primitives.Polyline2D polylineB, double angleTolerance, double distanceFromLineTolerance)
    {
        // Segments and their bounding rectangles are built once, so the nested loop below, which
        // visits every pair of segments, compares cheap rectangles before running the full overlap
        // test.
        var segsA = polylineA.GetSegments().ToArray();
        var segsB = polylineB.GetSegments().ToArray();

        var boxesA = segsA.Select(o => o.GetBoundingRectangle()).ToArray();
        var boxesB = segsB.Select(o => o.GetBoundingRectangle()).ToArray();

        var aId = 0;
        while (aId < boxesA.Length)
        {
            var segA = segsA[aId];
            var boxA = boxesA[aId];
            for (int bId = 0; bId < segsB.Length; bId++)
            {
                var boxB = boxesB[bId];
                if (boxA.Intersects(boxB))
                {
                    var segB = segsB[bId];
                    var overlap = segA.Overlap(segB, angleTolerance, distanceFromLineTolerance);
                    if (overlap.IsOverlapping)
                    {
                        // Results are yielded lazily, one for each overlapping segment pair,
                        // ordered by segment index in A and then in B, so a shared stretch that
                        // spans several segments gives several results.
                        yield return overlap;
                    }
                }
            }
            aId++;
        }
    }

    public static IEnumerable<(Mathematics.Interval, Mathematics.Interval)> Overlap_GetInterval(this Primitives.Polyline2D polylineA, Primitives.Polyline2D polylineB, double angleTolerance, double distanceFromLineTolerance)
    {
        var segsA = polylineA.GetSegments().ToArray();
        var segsB = polylineB.GetSegments().ToArray();

        var boxesA = segsA.Select(o => o.GetBoundingRectangle()).ToArray();
        var boxesB = segsB.Select(o => o.GetBoundingRectangle()).ToArray();

        var aId = 0;
        while (aId < boxesA.Length)
        {
            var segA = segsA[aId];
            var boxA = boxesA[aId];
            for (int bId = 0; bId < segsB.Length; bId++)
            {
                var boxB = boxesB[bId];
                if (boxA.Intersects(boxB))
                {
                    var segB = segsB[bId];
                    var overlap = segA.Overlap_GetInterval(segB, angleTolerance, distanceFromLineTolerance);
                    if (overlap.Item1.IsValid())
                    {
                        // Adding the segment index turns a parameter on one segment into a
                        // parameter along the whole polyline; for example, an overlap from 0.25 to
                        // 0.75 on segment 2 becomes 2.25 to 2.75.
                        var itA = ShiftInterval(overlap.Item1, aId);
                        var itB = ShiftInterval(overlap.Item2, bId);
                        yield return (itA, itB);
                    }
                }
            }
            aId++;
        }
    }

    /// <summary>
    /// Moves both ends of the interval by the same amount, so its length does not change.
    /// </summary>
    internal static Mathematics.Interval ShiftInterval(Mathematics.Interval interval, double number)
    {
        return new Mathematics.Interval(interval.From + number, interval.To + number);
    }
    public static (Primitives.Polyline2D[], Primitives.Polyline2D[]) Overlap_GetPolylines(this Primitives.Polyline2D polylineA, Primitives.Polyline2D polylineB, double angleTolerance, double distanceFromLineTolerance)
    {
        var ints = polylineA.Overlap_GetInterval(polylineB, angleTolerance, distanceFromLineTolerance).ToArray();

        var intA = ints.Select(o => o.Item1).ToArray();
        var intB = ints.Select(o => o.Item2).ToArray();

        // The intervals of A and of B are merged separately, so the two returned arrays are built
        // independently and nothing ties an entry in one array to the entry at the same index in
        // the other.
        var intAMerged = Mathematics.Interval.MergeOverlapping(intA).ToArray();
        var intBMerged = Mathematics.Interval.MergeOverlapping(intB).ToArray();

        var polysA = new List<Primitives.Polyline2D>();
        var polysB = new List<Primitives.Polyline2D>();
        foreach (var vA in intAMerged)
        {
            // Each merged interval, given in polyline parameters, cuts one piece out of the
            // original polyline.
            var poly = polylineA.Trim(vA);
            polysA.Add(poly);
        }
        foreach (var vB in intBMerged)
        {
            var poly = polylineB.Trim(vB);
            polysB.Add(poly);
        }

        return (polysA.ToArray(), polysB.ToArray());
    }
}
