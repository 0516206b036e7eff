/*
 * Checks value equality, the area under a segment and root solving for the segment and quadratic
 * types, using two short polylines.
 */
using DorvoTor.RhinoX.Salami;
using Rhino.Geometry;
using Xunit;
using static DorvoTor.Tests.RhinoX.Samples;

namespace DorvoTor.Tests.RhinoX;

public class SalamiTests
{
    private static readonly PolylineCurve Upper = new([P(0, 1), P(2, 3), P(4, 3)]), Lower = new([P(2, -1), P(0, -1)]);

    [Fact]
    public void EqualSegmentsAndQuadraticsHashAlike()
    {
        // Equal segments, pairs and quadratics collapse to one set entry each.
        Assert.Single(new HashSet<DirectedSegment> { new(Upper, 0), new(Upper, 0) });
        Assert.Single(new HashSet<StashedSegment> { new(new(Upper, 0), new(Lower, 0)), new(new(Upper, 0), new(Lower, 0)) });
        Assert.Single(new HashSet<Quadratic> { new(1, 2, 3), new(1, 2, 3) });
    }

    [Fact]
    public void MeasuresTheAreaUnderASegment()
    {
        // Segment 0 runs from (0, 1) to (2, 3): width 2 times mean height 2 gives 4.
        Assert.Equal(4, new DirectedSegment(Upper, 0).AreaUnder());
    }

    [Fact]
    public void SolvesAQuadraticWithoutASquareTermAsALine()
    {
        // Coefficients go constant, linear, square, so -4 + 2x = 0 gives 2.
        Assert.Equal(new[] { 2.0 }, new Quadratic(-4, 2, 0).Solve());
        // Integrating the segment at height 3 against the one at height 0 yields the single root
        // 0.
        Assert.Equal(new[] { 0.0 }, new StashedSegment(new(Upper, 1), new(new PolylineCurve([P(4, 0), P(2, 0)]), 0)).Integrate().Solve());
    }
}
