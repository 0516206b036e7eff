/*
 * Tests the 2D and 3D polyline types: measuring and walking, orientation, closing and moving the
 * seam, trimming and splitting, closest-point queries, simplification, joining and bounding. A
 * parameter counts segments: its integer part picks a segment and its fraction a position on it.
 * For the L shape (0,0), (10,0), (10,10), t = 1.5 is (10, 5). The helpers build a fresh polyline
 * on each call, which matters because several tests change the one they get.
 */
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Primitives;
using Xunit;
using static DorvoTor.Geometry.Primitives.Polyline2D;

namespace DorvoTor.Tests.Geometry;

public class Polyline2DTests
{
    /// <summary>
    /// Reads the numbers as x, y pairs. An odd trailing number is dropped by the integer division.
    /// </summary>
    internal static Polyline2D P(params double[] xy) =>
        new(Enumerable.Range(0, xy.Length / 2).Select(i => new Point2D(xy[2 * i], xy[2 * i + 1])));

    /// <summary>
    /// A closed 10 by 10 square traced counter-clockwise, with the start repeated at the end,
    /// giving five points.
    /// </summary>
    internal static Polyline2D Square() => P(0, 0, 10, 0, 10, 10, 0, 10, 0, 0);

    private static Polyline2D L() => P(0, 0, 10, 0, 10, 10);

    [Fact]
    public void MeasuresAndWalksAPolyline()
    {
        Assert.Equal(40, Square().GetLength());
        Assert.Equal(100, Square().GetArea());
        Assert.Equal(new Point2D(10, 5), L().PointAt(1.5));
        Assert.Equal(new Point2D(10, 10), L().PointAt(2));
        // A distance of 25 covers 10 along the bottom and 10 up the right side. That leaves 5
        // along the top, from (10, 10) to (5, 10).
        Assert.Equal(new Point2D(5, 10), Square().PointAtDistance(25));
        // A distance beyond the L's length of 20 gives an invalid point instead of throwing.
        Assert.False(L().PointAtDistance(50).IsValid);
        // Dividing into 4 parts returns 5 points, which are the square's own corners.
        Assert.Equal(Square().Points, Square().DivideByCount(4));
        // The last of the four points is the end point itself, compared exactly at 3.1 on X.
        Assert.Equal(new Point2D(3.1, 0), P(0, 0, 3.1, 0).DivideByCount(3)[3]);
        Assert.True(Square().Contains(new Point2D(5, 5)));
        Assert.False(Square().Contains(new Point2D(15, 5)));
    }

    [Fact]
    public void RefusesWhatAnOpenOrInvalidPolylineCannotDo()
    {
        // Area and containment need a closed loop, so the open L refuses both. Parameters below 0
        // or above its segment count of 2 throw, as do zero divisions and a one-point polyline.
        Assert.ThrowsAny<Exception>(() => L().GetArea());
        Assert.Throws<ArgumentException>(() => L().Contains(new Point2D(1, 1)));
        Assert.Throws<ArgumentException>(() => L().PointAt(-1));
        Assert.Throws<ArgumentException>(() => L().PointAt(2.5));
        Assert.Throws<ArgumentException>(() => L().DivideByCount(0));
        Assert.Throws<ArgumentException>(() => P(0, 0).PointAt(0));
        // Each of these is invalid: a point repeated next to itself, a path that goes out and
        // straight back to its start, and a NaN coordinate.
        Assert.False(P(0, 0, 0, 0, 1, 1).IsValid);
        Assert.False(P(0, 0, 1, 0, 0, 0).IsValid);
        Assert.False(P(0, 0, double.NaN, 1).IsValid);
        // A single point is still measurable, with length 0.
        Assert.Equal(0, P(1, 1).GetLength());
    }

    [Fact]
    public void FindsOrientationOfClosedLoops()
    {
        Assert.Equal(PolylineOrientation.CounterClockwise, Square().CalculateOrientation());
        var clockwise = Square();
        // Reverse works in place and flips the reported orientation. The open L has none.
        clockwise.Reverse();
        Assert.Equal(PolylineOrientation.Clockwise, clockwise.CalculateOrientation());
        Assert.Equal(PolylineOrientation.Undefined, L().CalculateOrientation());

        // Point 1 shows the direction. The square already runs counter-clockwise, so it stays (10,
        // 0), while making it clockwise puts (0, 10) second.
        Assert.Equal(new Point2D(10, 0), Square().MakeCounterClockwise().Points[1]);
        Assert.Equal(new Point2D(0, 10), Square().MakeClockwise().Points[1]);
    }

    [Fact]
    public void ClosesAndMovesTheSeam()
    {
        // Closing the open L appends its start, giving four points. An empty polyline cannot be
        // closed.
        var closed = L().MakeClosed();
        Assert.True(closed.IsClosed);
        Assert.Equal(4, closed.Points.Count);
        Assert.ThrowsAny<Exception>(() => new Polyline2D().MakeClosed());

        var seamBetween = Square();
        // Moving the seam to t = 1.5 inserts (10, 5) as both the new start and the new end, so the
        // loop grows from five to six points.
        seamBetween.ChangeClosedPolylineStartPoint(1.5);
        Assert.Equal(new[] { new Point2D(10, 5), new Point2D(10, 10), new Point2D(0, 10), new Point2D(0, 0), new Point2D(10, 0), new Point2D(10, 5) }, seamBetween.Points);
        var seamAtVertex = Square();
        // At a whole parameter the seam falls on an existing vertex, and the count stays at five.
        seamAtVertex.ChangeClosedPolylineStartPoint(2);
        Assert.Equal(new[] { new Point2D(10, 10), new Point2D(0, 10), new Point2D(0, 0), new Point2D(10, 0), new Point2D(10, 10) }, seamAtVertex.Points);

        // Parameter 0 and an open polyline are both refused.
        Assert.ThrowsAny<Exception>(() => Square().ChangeClosedPolylineStartPoint(0));
        Assert.ThrowsAny<Exception>(() => L().ChangeClosedPolylineStartPoint(1));
    }

    [Fact]
    public void TrimsAndSplitsByParameters()
    {
        // Trimming to [0.5, 1.5] keeps the corner at t = 1 between the cut points (5, 0) and (10,
        // 5). A reversed interval, or one reaching past the end at 3, throws.
        Assert.Equal(new[] { new Point2D(5, 0), new Point2D(10, 0), new Point2D(10, 5) }, L().Trim(new Interval(0.5, 1.5)).Points);
        Assert.Throws<ArgumentException>(() => L().Trim(new Interval(1.5, 0.5)));
        Assert.Throws<ArgumentException>(() => L().Trim(new Interval(0, 3)));

        // Splitting at 1.5 gives two parts that share the cut point (10, 5).
        var parts = L().Split(1.5).ToArray();
        Assert.Equal(2, parts.Length);
        Assert.Equal(new[] { new Point2D(0, 0), new Point2D(10, 0), new Point2D(10, 5) }, parts[0].Points);
        Assert.Equal(new[] { new Point2D(10, 5), new Point2D(10, 10) }, parts[1].Points);
        Assert.Throws<ArgumentException>(() => L().Split(-1).ToArray());
    }

    [Fact]
    public void SplitsAndTrimsByOtherPolylines()
    {
        // The vertical cutter at x = 5 crosses the first segment, splitting the length of 20 into
        // 5 and 15. A cutter that misses the L leaves one part.
        var parts = L().Split(P(5, -5, 5, 5)).ToArray();
        Assert.Equal(new[] { 5.0, 15.0 }, parts.Select(p => p.GetLength()));
        Assert.Single(L().Split(P(20, 0, 20, 5)));

        // The diagonal from (5, -5) to (15, 5) passes exactly through the corner (10, 0), so the L
        // splits into two parts of 10.
        var throughVertex = L().Split(P(5, -5, 15, 5)).ToArray();
        Assert.Equal(new[] { 10.0, 10.0 }, throughVertex.Select(p => p.GetLength()));

        // A closed square spanning x 5 to 15 and y -5 to 5. The L lies inside it from (5, 0) to
        // (10, 5), a piece 10 long, and outside it for 5 at each end. TrimInside returns that
        // inside piece, TrimOutside the two outer pieces. An open trimmer throws.
        var trimmer = P(5, -5, 15, -5, 15, 5, 5, 5, 5, -5);
        Assert.Equal(new[] { 10.0 }, L().TrimInside(trimmer).Select(p => p.GetLength()));
        Assert.Equal(new[] { 5.0, 5.0 }, L().TrimOutside(trimmer).Select(p => p.GetLength()));
        Assert.Throws<ArgumentException>(() => L().TrimInside(L()));
    }

    [Fact]
    public void FindsClosestParameterPointAndPolyline()
    {
        // (5, 3) projects onto the middle of the first segment, so t = 0.5 and the distance is 3.
        // (13, 4) projects 4 units up the second segment, so t = 1.4.
        Assert.Equal(0.5, L().ClosestParameter(new Point2D(5, 3)), 9);
        Assert.Equal(1.4, L().ClosestParameter(new Point2D(13, 4)), 9);
        Assert.Equal(new Point2D(5, 0), L().ClosestPoint(new Point2D(5, 3)));
        Assert.Equal(3, L().ClosestDistance(new Point2D(5, 3)), 9);
        // From (30, 30) the short diagonal ending at (25, 25) is nearer than the L, so index 1 is
        // returned.
        Assert.Equal(1, GetClosestPolylineIndex(new Point2D(30, 30), new[] { L(), P(20, 20, 25, 25) }));
    }

    [Fact]
    public void SimplifiesAndJoins()
    {
        // With tolerance 0.5, (0.1, 0) merges into (0, 0) and (10, 0.2) into (10, 0), keeping the
        // earlier point of each pair and leaving exactly the L.
        var noisy = P(0, 0, 0.1, 0, 10, 0, 10, 0.2, 10, 10);
        noisy.RemoveDuplicatePoints(0.5);
        Assert.Equal(L().Points, noisy.Points);

        // Three unit segments meet end to end, one of them reversed, and chain into (0,1), (0,0),
        // (1,0), (2,0): four points, length 3. The far segment stays alone, so there are two
        // results.
        var joined = Join(new[] { P(0, 0, 1, 0), P(2, 0, 1, 0), P(0, 1, 0, 0), P(5, 5, 6, 6) });
        Assert.Equal(2, joined.Length);
        Assert.Contains(joined, p => p.Points.Count == 4 && p.GetLength() == 3);
    }

    [Fact]
    public void BoundsPolylines()
    {
        var rectangle = L().GetBoundingRectangle();
        Assert.Equal(new Point2D(0, 0), rectangle.LeftLow);
        Assert.Equal(new Point2D(10, 10), rectangle.RightTop);

        // The 3D box of a 2D polyline has Z 0. A single point gives an invalid box.
        var box = L().GetBoundingBox();
        Assert.Equal(new Point3D(0, 0, 0), box.Min);
        Assert.Equal(new Point3D(10, 10, 0), box.Max);
        Assert.False(P(1, 1).GetBoundingBox().IsValid);

        // Bounding along the (1, 1) direction fits this tilted square exactly, so the box corners
        // are the polyline's own vertices.
        var alongDiagonal = P(0, 0, 2, 2, 1, 3, -1, 1, 0, 0).GetBoundingRectangle(new Vector2D(1, 1));
        foreach (var corner in new[] { new Point3D(0, 0, 0), new Point3D(2, 2, 0), new Point3D(1, 3, 0), new Point3D(-1, 1, 0) })
            Assert.Contains(corner, alongDiagonal.GetCorners());
    }
}

public class Polyline3DTests
{
    /// <summary>
    /// Segments of length 5 and 12: from the origin to (3, 4), then straight up 12, for a total
    /// length of 17.
    /// </summary>
    private static Polyline3D Bent() => new(new[] { new Point3D(0, 0, 0), new Point3D(3, 4, 0), new Point3D(3, 4, 12) });

    [Fact]
    public void MeasuresClosesAndBoundsA3DPolyline()
    {
        var bent = Bent();
        Assert.Equal(17, bent.GetLength());
        // The centroid is the plain mean of the three vertices, (6/3, 8/3, 12/3). A
        // length-weighted mean would not give X 2.
        Assert.Equal(new Point3D(2, 8 / 3.0, 4), bent.CalculateCentroid());
        var box = bent.GetBoundingBox();
        Assert.Equal(new Point3D(0, 0, 0), box.Min);
        Assert.Equal(new Point3D(3, 4, 12), box.Max);

        // Appending the first point through Points closes the polyline in place.
        bent.Points.Add(bent.Points[0]);
        Assert.True(bent.IsClosed);
        Assert.True(bent.IsValid);
        // Going out and back to the start is invalid, and so are two equal points. The centroid of
        // an empty polyline throws.
        Assert.False(new Polyline3D(new[] { new Point3D(0, 0, 0), new Point3D(1, 0, 0), new Point3D(0, 0, 0) }).IsValid);
        Assert.False(new Polyline3D(new[] { new Point3D(0, 0, 0), new Point3D(0, 0, 0) }).IsValid);
        Assert.Throws<InvalidOperationException>(() => new Polyline3D().CalculateCentroid());
    }

    [Fact]
    public void SimplifiesA3DPolyline()
    {
        // The second point sits 0.0001 above the first and is removed with the default tolerance.
        var noisy = new Polyline3D(new[] { new Point3D(0, 0, 0), new Point3D(0, 0, 0.0001), new Point3D(3, 4, 0), new Point3D(3, 4, 12) });
        noisy.RemoveDuplicatePoints();
        Assert.Equal(Bent().Points, noisy.Points);
    }
}
