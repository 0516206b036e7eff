/*
 * Checks Boolean operations and offsets on Polyline2D, with Clipper2 fill, join and end types, by
 * measuring areas of the 10 by 10 Square from Polyline2DTests.
 */
using Clipper2Lib;
using DorvoTor.Geometry.BooleanOperations;
using DorvoTor.Geometry.Offsets;
using DorvoTor.Geometry.Primitives;
using Xunit;
using static DorvoTor.Tests.Geometry.Polyline2DTests;

namespace DorvoTor.Tests.Geometry;

public class Polyline2DBooleanOperationsTests
{
    /// <summary>
    /// Square moved by 5 in x and y: overlap 5 by 5 = 25, union 100 + 100 - 25 = 175, difference
    /// 100 - 25 = 75.
    /// </summary>
    private static Polyline2D Shifted() => P(5, 5, 15, 5, 15, 15, 5, 15, 5, 5);

    /// <summary>
    /// Rounded to six decimals and sorted, so results compare regardless of float noise or output
    /// order.
    /// </summary>
    private static double[] Areas(IEnumerable<Polyline2D> polylines) =>
        polylines.Select(p => Math.Round(p.GetArea(), 6)).OrderBy(a => a).ToArray();

    [Fact]
    public void CombinesOverlappingSquares()
    {
        Assert.Equal(new[] { 175.0 }, Areas(new[] { Square(), Shifted() }.BooleanUnion()));
        Assert.Equal(new[] { 25.0 }, Areas(Square().BooleanIntersect(Shifted(), FillRule.NonZero, 2)));
        Assert.Equal(new[] { 75.0 }, Areas(Square().BooleanDifference(Shifted(), FillRule.NonZero, 2)));

        // Reversed into the other winding, the clip still yields 25 under the NonZero rule.
        var clockwise = Shifted();
        clockwise.Reverse();
        Assert.Equal(new[] { 25.0 }, Areas(Square().BooleanIntersect(new[] { clockwise }, FillRule.NonZero, 2)));
    }
}

public class Polyline2DOffsetsTests
{
    [Fact]
    public void InflatesClosedPolylines()
    {
        // A mitred offset of 1 grows the 10 by 10 square to 12 by 12 = 144.
        Assert.Equal(144, Assert.Single(Square().Inflate(1, JoinType.Miter, EndType.Polygon)).GetArea(), 6);
        var same = Square();
        // Offset 0 hands back the same instance.
        Assert.Same(same, Assert.Single(same.Inflate(0, JoinType.Miter, EndType.Polygon)));
    }

    [Fact]
    public void InflatesOpenPolylinesAndCollections()
    {
        // Butt ends on a 10-long segment give a 10 by 2 band of area 20, returned open, so it is
        // closed before measuring.
        var band = Assert.Single(P(0, 0, 10, 0).Inflate(1, JoinType.Miter, EndType.Butt));
        Assert.False(band.IsClosed);
        Assert.Equal(20, band.MakeClosed().GetArea(), 6);

        // The 2 by 2 square grows to 4 by 4 = 16 next to the 144 of the big one.
        var both = new[] { Square(), P(20, 0, 22, 0, 22, 2, 20, 2, 20, 0) }.Inflate(1, JoinType.Miter, EndType.Polygon).ToArray();
        Assert.All(both, p => Assert.True(p.IsClosed));
        Assert.Equal(new[] { 16.0, 144.0 }, both.Select(p => Math.Round(p.MakeClosed().GetArea(), 6)).OrderBy(a => a));
    }
}
