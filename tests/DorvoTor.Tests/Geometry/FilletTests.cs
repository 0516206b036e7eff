/*
 * Checks filleting of Polyline2D corners into ArcCurve2D, whose elements are points and Arc2D
 * arcs, and turning arcs back into polylines.
 */
using DorvoTor.Geometry.Filleters;
using DorvoTor.Geometry.Primitives;
using Xunit;
using static DorvoTor.Tests.Geometry.Polyline2DTests;

namespace DorvoTor.Tests.Geometry;

public class Filleter2DTests
{
    private static Arc2D[] Arcs(ArcCurve2D curve) => curve.Elements.OfType<Arc2D>().ToArray();

    [Fact]
    public void RoundsACornerTangentToBothSegments()
    {
        // One left turn at (10,0): the result is start point, arc, end point, with the centre 2
        // back from the corner along both legs, at (8,2).
        var curve = P(0, 0, 10, 0, 10, 10).Fillet(2, Array.Empty<int>());
        Assert.Equal(3, curve.Elements.Count);
        var arc = Arcs(curve).Single();
        Assert.Equal(new Point2D(8, 2), arc.Center);
        Assert.Equal(2, arc.Radius);

        // 8 arc segments give 9 arc points plus the two ends, 11 in all; the arc starts on the
        // first leg at (8,0) and ends on the second at (10,2).
        var polyline = curve.ToPolyline2D(8);
        Assert.Equal(11, polyline.Points.Count);
        Assert.Equal(new Point2D(8, 0), polyline.Points[1]);
        Assert.Equal(new Point2D(10, 2), polyline.Points[9]);

        // On a right turn the arc runs from (8,0) down to (10,-2).
        var right = Arcs(P(0, 0, 10, 0, 10, -10).Fillet(2, Array.Empty<int>())).Single().ToPolyline2D(4);
        Assert.Equal(new Point2D(8, 0), right.Start);
        Assert.Equal(new Point2D(10, -2), right.End);
        // Zero segments cannot make a polyline and are rejected.
        Assert.Throws<ArgumentException>(() => arc.ToPolyline2D(0));
    }

    [Fact]
    public void ClampsRadiiSkipsIgnoredCornersAndWrapsClosedLoops()
    {
        // Radius 100 cannot fit: here it is cut to 5, so the tangent points land at the midpoints
        // (5,0) and (10,5) of the 10-long legs and the centre at (5,5).
        var clamped = Arcs(P(0, 0, 10, 0, 10, 10).Fillet(100, Array.Empty<int>())).Single();
        Assert.Equal(5, clamped.Radius, 9);
        Assert.Equal(new Point2D(5, 5), clamped.Center);

        // Index 1 is the corner, so listing it leaves the three points unfilleted.
        var ignored = P(0, 0, 10, 0, 10, 10).Fillet(2, new[] { 1 });
        Assert.Equal(new IArcCurve2DElement[] { new Point2D(0, 0), new Point2D(10, 0), new Point2D(10, 10) }, ignored.Elements);

        // On the closed square each of the four corners gets an arc, and the loop opens and closes
        // at (0,5), giving two points and four arcs.
        var loop = Square().Fillet(1, Array.Empty<int>());
        Assert.Equal(6, loop.Elements.Count);
        Assert.Equal(new Point2D(0, 5), loop.Elements[0]);
        Assert.Equal(new Point2D(0, 5), loop.Elements[5]);
        Assert.Equal(new[] { new Point2D(1, 1), new Point2D(9, 1), new Point2D(9, 9), new Point2D(1, 9) }, Arcs(loop).Select(a => a.Center));
        // Ignoring corner 0 removes one arc.
        Assert.Equal(5, Square().Fillet(1, new[] { 0 }).Elements.Count);
    }

    [Fact]
    public void UsesTheRadiusOfEachTurnSide()
    {
        // Left turns use radius 1, right turns radius 3; the straight joint at (20,10) still gets
        // an arc, of radius 0.
        var arcs = Arcs(P(0, 0, 10, 0, 10, 10, 20, 10, 30, 10).Fillet(1, 3, Array.Empty<int>()));
        Assert.Equal(new[] { 1.0, 3.0, 0.0 }, arcs.Select(a => Math.Round(a.Radius, 9)));
        Assert.Equal(new Point2D(9, 1), arcs[0].Center);
        // Going up then right at (10,10) is a right turn, so the centre lies 3 down and 3 right,
        // at (13,7).
        Assert.Equal(new Point2D(13, 7), arcs[1].Center);
    }
}
