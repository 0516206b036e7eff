/*
 * Checks Line2D measurements and classification, and the segment and polyline intersection and
 * overlap methods, using polylines built with P from Polyline2DTests. Line parameters run from 0
 * to 1; polyline parameters add the segment index to the parameter on that segment.
 */
using DorvoTor.Geometry.Enums;
using DorvoTor.Geometry.Intersect;
using DorvoTor.Geometry.Primitives;
using Xunit;
using static DorvoTor.Tests.Geometry.Polyline2DTests;

namespace DorvoTor.Tests.Geometry;

public class Line2DTests
{
    private static readonly Line2D X10 = new(0, 0, 10, 0);

    [Fact]
    public void FindsClosestPointsAndParameters()
    {
        Assert.Equal(10, X10.GetLength());
        // Parameters are normalised: 0.25 of the 10-long line is x = 2.5.
        Assert.Equal(new Point2D(2.5, 0), X10.PointAt(0.25));
        // Beyond the end the segment answer clamps to (10,0); the infinite-line version keeps the
        // foot at (15,0).
        Assert.Equal(new Point2D(10, 0), X10.ClosestPoint(new Point2D(15, 3)));
        Assert.Equal(new Point2D(15, 0), X10.ClosestPoint_InifiniteLine(new Point2D(15, 3)));
        Assert.Equal(4, X10.ClosestDistance(new Point2D(3, 4)));
        // x = 2 of 10 gives 0.2; the perpendicular offset does not matter.
        Assert.Equal(0.2, X10.ClosestParameter(new Point2D(2, 5)));
        // A zero-length line gives parameter 0 instead of dividing by its length.
        Assert.Equal(0, new Line2D(1, 1, 1, 1).ClosestParameter(new Point2D(5, 5)));
    }

    [Fact]
    public void ClassifiesDirectionSlopeTurnsAndParallelity()
    {
        Assert.False(new Line2D(1, 1, 1, 1).IsValid);
        Assert.False(Line2D.Invalid.IsValid);
        Assert.Equal(0.5, new Line2D(0, 0, 2, 1).GetSlope());
        // A vertical line's slope is infinite, signed by whether it goes up or down.
        Assert.Equal(double.PositiveInfinity, new Line2D(0, 0, 0, 1).GetSlope());
        Assert.Equal(double.NegativeInfinity, new Line2D(0, 1, 0, 0).GetSlope());

        Line2D.LineDirection Dir(double x, double y) => new Line2D(0, 0, x, y).GetLineDirection(1e-6);
        Assert.Equal(Line2D.LineDirection.RightHorizontal, Dir(1, 0));
        Assert.Equal(Line2D.LineDirection.LeftHorizontal, Dir(-1, 0));
        Assert.Equal(Line2D.LineDirection.UpVertical, Dir(0, 1));
        Assert.Equal(Line2D.LineDirection.DownVertical, Dir(0, -1));
        // Sloped lines are named by the sign of their x: (1,-1) is right, (-1,1) is left.
        Assert.Equal(Line2D.LineDirection.RightSlopy, Dir(1, -1));
        Assert.Equal(Line2D.LineDirection.LeftSlopy, Dir(-1, 1));

        // Turning upward from the +x line is a left turn, downward a right one; carrying on
        // straight reports StraightOrBackwards.
        Assert.Equal(Line2D.TurnSide.Left, X10.TurnsTo(new Line2D(10, 0, 10, 5)));
        Assert.Equal(Line2D.TurnSide.Right, X10.TurnsTo(new Line2D(10, 0, 10, -5)));
        Assert.Equal(Line2D.TurnSide.StraightOrBackwards, X10.TurnsTo(new Line2D(10, 0, 20, 0)));

        // Same direction is Parallel, reversed direction AntiParallel.
        Assert.Equal(Prallelity.Parallel, X10.IsParallelTo(new Line2D(5, 5, 6, 5), 1e-6));
        Assert.Equal(Prallelity.AntiParallel, X10.IsParallelTo(new Line2D(6, 5, 5, 5), 1e-6));
        Assert.Equal(Prallelity.NotParallel, X10.IsParallelTo(new Line2D(0, 0, 1, 1), 1e-6));
        // Collinear lines need not touch: (20,0)-(30,0) lies on the same infinite line.
        Assert.True(X10.IsCollinear(new Line2D(20, 0, 30, 0), 1e-6, 1e-6));
        Assert.False(X10.IsCollinear(new Line2D(20, 1, 30, 1), 1e-6, 1e-6));
    }

    [Fact]
    public void IntersectsInfiniteLines()
    {
        // The infinite lines meet at (5,0) even though the second segment only spans y 1 to 2.
        Assert.Equal(new Point2D(5, 0), X10.IntersectInfiniteLines(new Line2D(5, 1, 5, 2)));
        // Parallel lines give an invalid point.
        Assert.False(X10.IntersectInfiniteLines(new Line2D(0, 1, 10, 1)).IsValid);
    }
}

public class IntersectorTests
{
    [Fact]
    public void IntersectsSegments()
    {
        var a = new Line2D(0, 0, 10, 0);
        Assert.True(a.HasIntersection(new Line2D(4, -2, 4, 8), out var crossing));
        // x = 4 is 0.4 along a; y = 0 is 2 of the 10 units from (4,-2) up to (4,8), so 0.2 along
        // b.
        Assert.Equal(0.4, crossing.ParamA, 9);
        Assert.Equal(0.2, crossing.ParamB, 9);
        Assert.True(a.HasIntersectionPoint(new Line2D(4, -2, 4, 8), out var point));
        Assert.Equal(new Point2D(4, 0), point);

        Assert.False(a.HasIntersection(new Line2D(0, 1, 10, 1), out _));
        // These infinite lines would cross at (4,0), but the segment starts at y = 1, so the
        // segments don't meet.
        Assert.False(a.HasIntersection(new Line2D(4, 1, 4, 8), out _));
        // With no hit the out point is invalid.
        Assert.False(a.HasIntersectionPoint(new Line2D(11, -1, 11, 1), out var none));
        Assert.False(none.IsValid);
    }

    [Fact]
    public void IntersectsPolylines()
    {
        var zigzag = P(0, 0, 10, 0, 10, 10);
        // The line crosses y = 0 at x = 10, halfway along it; the polyline's upright leg at x = 20
        // is never reached.
        var hits = new Line2D(5, -5, 15, 5).Intersect(P(0, 0, 20, 0, 20, 20));
        Assert.Equal(0.5, Assert.Single(hits).ParamA, 9);

        var crossings = zigzag.Intersect(P(5, -5, 5, 5, 15, 5)).ToArray();
        // Both hits are halfway along a segment: 0.5 on segment 0 and 1.5 on segment 1 for each
        // polyline.
        Assert.Equal(new[] { 0.5, 1.5 }, crossings.Select(c => Math.Round(c.ParamA, 9)));
        Assert.Equal(new[] { 0.5, 1.5 }, crossings.Select(c => Math.Round(c.ParamB, 9)));
        Assert.Equal(new[] { new Point2D(5, 0), new Point2D(10, 5) }, zigzag.IntersectToPoints(P(5, -5, 5, 5, 15, 5)));
        Assert.Empty(zigzag.Intersect(P(20, 20, 30, 30)));

        var three = new[] { P(0, 0, 10, 10), P(0, 10, 10, 0), P(0, 2, 10, 2) };
        // The diagonals cross at (5,5) and the line y = 2 crosses each at (2,2) and (8,2): three
        // pairwise hits.
        Assert.Equal(3, three.Intersect().Length);
        // The bowtie's first and third segments cross at (5,5); vertices shared by neighbouring
        // segments are not reported, as the zigzag and square show.
        Assert.Equal(new[] { new Point2D(5, 5) }, P(0, 0, 10, 10, 10, 0, 0, 10).SelfIntersect());
        Assert.Empty(zigzag.SelfIntersect());
        Assert.Empty(Square().SelfIntersect());
    }

    [Fact]
    public void FindsOverlapsOfCollinearLines()
    {
        var a = new Line2D(0, 0, 10, 0);
        var partial = a.Overlap(new Line2D(5, 0, 15, 0), 1e-6, 1e-6);
        // The shared part is (5,0)-(10,0).
        Assert.True(partial.IsOverlapping);
        Assert.Equal(new Point2D(5, 0), partial.OverlapA.Start);
        Assert.Equal(new Point2D(10, 0), partial.OverlapA.End);

        var (onA, onB) = a.Overlap_GetInterval(new Line2D(-5, 0, 5, 0), 1e-6, 1e-6);
        Assert.Equal((0.0, 0.5), (onA.From, onA.To));
        Assert.Equal((0.5, 1.0), (onB.From, onB.To));

        var inside = a.Overlap(new Line2D(2, 0, 4, 0), 1e-6, 1e-6);
        Assert.Equal(new Point2D(2, 0), inside.OverlapA.Start);
        Assert.Equal(new Point2D(4, 0), inside.OverlapA.End);

        // Offset by 0.05 and reversed, within tolerance 0.1, the overlap is still given along a,
        // from 4 to 10.
        var backwards = a.Overlap(new Line2D(12, 0.05, 4, 0.05), 0.1, 0.1);
        Assert.Equal((new Point2D(4, 0), new Point2D(10, 0)), (backwards.OverlapA.Start, backwards.OverlapA.End));

        Assert.False(a.Overlap(new Line2D(0, 1, 10, 1), 1e-6, 1e-6).IsOverlapping);
        Assert.False(a.Overlap(new Line2D(11, 0, 15, 0), 1e-6, 1e-6).IsOverlapping);
        // Touching at one endpoint is not an overlap.
        Assert.False(a.Overlap(new Line2D(10, 0, 15, 0), 1e-6, 1e-6).IsOverlapping);
        // An overlap 0.05 long is within the 0.1 tolerance and is not counted, in either direction
        // and at either end.
        Assert.False(a.Overlap(new Line2D(-5, 0, 0.05, 0), 0.1, 0.1).IsOverlapping);
        Assert.False(a.Overlap(new Line2D(0.05, 0, -5, 0), 0.1, 0.1).IsOverlapping);
        Assert.False(a.Overlap(new Line2D(15, 0, 9.95, 0), 0.1, 0.1).IsOverlapping);
        // Non-collinear lines give an invalid interval.
        Assert.False(a.Overlap_GetInterval(new Line2D(0, 0, 10, 10), 1e-6, 1e-6).Item1.IsValid());
    }

    [Fact]
    public void FindsOverlapsOfPolylines()
    {
        var a = P(0, 0, 10, 0, 10, 10);
        var b = P(5, 0, 10, 0, 10, 5, 20, 5);
        // The polylines share (5,0)-(10,0) and (10,0)-(10,5), two segment overlaps.
        Assert.Equal(2, a.Overlap(b, 1e-6, 1e-6).Count());

        // Joined, the two overlaps form one polyline on a; on b the joined part measures 5 + 5 =
        // 10.
        var (partsA, partsB) = a.Overlap_GetPolylines(b, 1e-6, 1e-6);
        var shared = Assert.Single(partsA);
        Assert.Equal(new[] { new Point2D(5, 0), new Point2D(10, 0), new Point2D(10, 5) }, shared.Points);
        Assert.Equal(10, Assert.Single(partsB).GetLength(), 9);
    }
}
