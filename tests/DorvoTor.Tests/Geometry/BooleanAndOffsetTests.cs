using Clipper2Lib;
using DorvoTor.Geometry.BooleanOperations;
using DorvoTor.Geometry.Offsets;
using DorvoTor.Geometry.Primitives;
using Xunit;
using static DorvoTor.Tests.Geometry.Polyline2DTests;

namespace DorvoTor.Tests.Geometry;

public class Polyline2DBooleanOperationsTests
{
    private static Polyline2D Shifted() => P(5, 5, 15, 5, 15, 15, 5, 15, 5, 5);

    private static double[] Areas(IEnumerable<Polyline2D> polylines) =>
        polylines.Select(p => Math.Round(p.GetArea(), 6)).OrderBy(a => a).ToArray();

    [Fact]
    public void CombinesOverlappingSquares()
    {
        Assert.Equal(new[] { 175.0 }, Areas(new[] { Square(), Shifted() }.BooleanUnion()));
        Assert.Equal(new[] { 25.0 }, Areas(Square().BooleanIntersect(Shifted(), FillRule.NonZero, 2)));
        Assert.Equal(new[] { 75.0 }, Areas(Square().BooleanDifference(Shifted(), FillRule.NonZero, 2)));
        Assert.All(Square().BooleanDifference(Shifted(), FillRule.NonZero, 2), p => Assert.True(p.IsClosed));
    }

    [Fact]
    public void HandlesWindingDisjointShapesAndHoles()
    {
        var clockwise = Shifted();
        clockwise.Reverse();
        Assert.Equal(new[] { 25.0 }, Areas(Square().BooleanIntersect(new[] { clockwise }, FillRule.NonZero, 2)));
        Assert.Equal(new[] { 1.0, 100.0 }, Areas(new[] { Square(), P(20, 0, 21, 0, 21, 1, 20, 1, 20, 0) }.BooleanUnion()));
        Assert.Equal(new[] { 4.0, 100.0 }, Areas(Square().BooleanDifference(new[] { P(4, 4, 6, 4, 6, 6, 4, 6, 4, 4) }, FillRule.NonZero, 2)));
        Assert.Empty(Square().BooleanIntersect(new[] { P(20, 0, 21, 0, 21, 1, 20, 1, 20, 0) }, FillRule.NonZero, 2));
    }
}

public class Polyline2DOffsetsTests
{
    [Fact]
    public void InflatesAndDeflatesClosedPolylines()
    {
        var grown = Assert.Single(Square().Inflate(1, JoinType.Miter, EndType.Polygon));
        Assert.True(grown.IsClosed);
        Assert.Equal(144, grown.GetArea(), 6);
        Assert.Equal(64, Assert.Single(Square().Inflate(-1, JoinType.Miter, EndType.Polygon)).GetArea(), 6);
        var same = Square();
        Assert.Same(same, Assert.Single(same.Inflate(0, JoinType.Miter, EndType.Polygon)));
    }

    [Fact]
    public void InflatesOpenPolylinesAndCollections()
    {
        var band = Assert.Single(P(0, 0, 10, 0).Inflate(1, JoinType.Miter, EndType.Butt));
        Assert.False(band.IsClosed);
        Assert.Equal(20, band.MakeClosed().GetArea(), 6);

        var both = new[] { Square(), P(20, 0, 22, 0, 22, 2, 20, 2, 20, 0) }.Inflate(1, JoinType.Miter, EndType.Polygon).ToArray();
        Assert.Equal(new[] { 16.0, 144.0 }, both.Select(p => Math.Round(p.MakeClosed().GetArea(), 6)).OrderBy(a => a));
    }
}
