/*
 * Checks curve and polyline extension methods on Rhino geometry with xUnit against hand-worked
 * coordinates, lengths and areas. CurveExtensionsTests covers intersection and containment,
 * trimming and exploding, closest-point and connectivity queries, and measuring and editing
 * curves. PolylineExtensionsTests covers Clipper-based inflating, offsetting and booleans,
 * orientation, text forms and point-by-point edits. Shapes come from the statically imported
 * sample builders, and each test builds its own inputs apart from the static Box and XY fields.
 */
using Clipper2Lib;
using DorvoTor.RhinoX.Extensions;
using DorvoTor.RhinoX.Serializers;
using Rhino.Geometry;
using Xunit;
using static DorvoTor.Tests.RhinoX.Samples;

namespace DorvoTor.Tests.RhinoX;

public class CurveExtensionsTests
{
    /// <summary>
    /// Closed polyline of the default sample square, shared by several tests; assertions below
    /// expect area 100 and visual centre (5,5) from it.
    /// </summary>
    private static readonly Curve Box = Square().ToPolylineCurve();

    [Fact]
    public void TellsIntersectionsOverlapsAndContainment()
    {
        // a lies on the x axis from 0 to 10, and cross meets it only at (5,0). along overlaps it
        // from x=5 to 10, while apart runs parallel 5 units above, so the list check is true
        // through along alone.
        Curve a = Segment(0, 0, 10, 0), cross = Segment(5, -5, 5, 5), along = Segment(5, 0, 15, 0), apart = Segment(0, 5, 10, 5);
        Assert.True(a.IsIntersecting(cross));
        Assert.True(a.IsOverlapping(along));
        Assert.True(a.IsIntersectingOrOverlapping([apart, along]));

        Assert.True(CurveExtensions.ContainsOrIntersects(Box, Square(2, 4, 4).ToNurbsCurve()));
        Assert.True(CurveExtensions.ContainsOrIntersects(Square(2, 4, 4).ToNurbsCurve(), Box));
        Assert.True(CurveExtensions.ContainsOrIntersects(Box, Segment(-5, 5, 15, 5)));
        Assert.False(CurveExtensions.ContainsOrIntersects(Box, Segment(20, 0, 30, 0)));
        // An open first curve, or a null one, gives false rather than a result or an exception.
        Assert.False(CurveExtensions.ContainsOrIntersects(a, Box));
        Assert.False(CurveExtensions.ContainsOrIntersects(null, Box));
        Assert.False(Box.IsCoplanar(Square().MovePolylineByVector(new Vector3d(0, 0, -5)).ToNurbsCurve()));
    }

    [Fact]
    public void TrimsAndExplodesAtIntersections()
    {
        var line = Segment(-5, 5, 15, 5);
        // The 20-long line crosses Box twice, and 10 + 5 + 5 = 20: TrimOutside keeps the 10-long
        // piece inside, while TrimInside keeps the two 5-long stubs.
        Assert.Equal(10, Assert.Single(line.Trim(Box, CurveExtensions.TrimStyle.TrimOutside)).GetLength(), 9);
        Assert.Equal(new[] { 5.0, 5.0 }, line.Trim(Box, CurveExtensions.TrimStyle.TrimInside).Select(c => Math.Round(c.GetLength(), 9)));
        // No cutters returns the same instance. A cutter that never reaches y=5 throws, and
        // Assert.Throws demands exactly Exception, not a subtype.
        Assert.Same(line, Assert.Single(line.Trim(Array.Empty<Curve>(), CurveExtensions.TrimStyle.TrimInside)));
        Assert.Throws<Exception>(() => line.Trim(Segment(0, 0, 1, 1), CurveExtensions.TrimStyle.TrimInside));

        Curve a = Segment(0, 0, 10, 0), cross = Segment(5, -5, 5, 5);
        // Cutting both segments at their crossing (5,0) gives four pieces of length 5.
        Assert.Equal(4, new[] { a, cross }.ExplodeCurves().Count(c => Math.Abs(c.GetLength() - 5) < 1e-9));
        Assert.Equal(2, a.ExplodeCurveWithCurves([cross]).Length);
        // A cutter touching a only at its start (0,0), or a null cutter list, leaves a unsplit and
        // returned as is.
        Assert.Same(a, Assert.Single(a.ExplodeCurveWithCurves([Segment(0, 0, 0, 5)])));
        Assert.Same(a, Assert.Single(a.ExplodeCurveWithCurves(null)));
    }

    [Fact]
    public void FindsClosestPointsCurvesAndConnections()
    {
        var curves = new[] { Segment(0, 0, 10, 0), Segment(0, 5, 10, 5) };
        var p = P(3, 4);
        // p = (3,4) is 1 from the upper line and 4 from the lower, so (3,5), distance 1 and index
        // 1 follow; a 0.5 limit further down excludes both lines.
        Assert.Equal(P(3, 5), p.GetClosestPoint(curves));
        Assert.Equal(P(3, 5), curves.ClosestPoint(p));
        Assert.Equal(1, curves.GetClosestDistance(p), 9);
        Assert.Equal(5, curves[0].GetClosestDistance(curves[1]), 9);
        Assert.Equal(4, CurveExtensions.ClosestDistance(p, curves[0]), 9);
        Assert.Equal(-1, CurveExtensions.ClosestDistance(p, null));
        Assert.Equal(1, p.GetClosestCurveIndex(curves));
        Assert.Equal(-1, p.GetClosestCurveIndex(curves, 0.5));
        // (1,1) lies 1 from the lower line and (0,4) lies 4, so (1,1) wins; an empty point list
        // gives -1.
        Assert.Equal(P(1, 1), curves[0].GetClosestPoint(new[] { P(1, 1), P(0, 4) }));
        Assert.Equal(-1, curves[0].GetClosestPointDistance([]));

        // These verticals touch the lower line's start (x=0) and end (x=10), so each alone reports
        // one end and both together report Both.
        var network = new[] { Segment(0, 0, 0, 5), Segment(10, 0, 10, 5) };
        Assert.Equal(CurveEnd.Both, curves[0].GetConnectivity(network));
        Assert.Equal(CurveEnd.Start, curves[0].GetConnectivity(network[..1]));
        Assert.Equal(CurveEnd.End, curves[0].AnalyzeConnectedSides(network[1..]));
        Assert.Equal(CurveEnd.None, Segment(20, 20, 30, 20).AnalyzeConnectedSides(network));
    }

    [Fact]
    public void MeasuresEditsAndExtendsCurves()
    {
        Assert.Equal(100, Box.GetArea(), 9);
        Assert.Equal(-1, Segment(0, 0, 1, 0).GetArea());
        Assert.Equal(P(5, 5), Box.GetVisualCenter());
        Assert.Null(Segment(0, 0, 1, 0).GetVisualCenter());

        // An open U of three segments: dropping segment 0 leaves a curve starting at (10,0), and
        // dropping segment 1 leaves one ending at (10,10).
        var open = new PolylineCurve([P(0, 0), P(10, 0), P(10, 10), P(0, 10)]);
        Assert.Equal(P(10, 0), open.RemoveSegment(0).PointAtStart);
        Assert.Equal(P(10, 10), open.RemoveSegment(1).PointAtEnd);
        Assert.Null(Segment(0, 0, 1, 0).RemoveSegment(0));
        Assert.Equal(P(15, 0), Segment(0, 0, 10, 0).GetExtended(CurveEnd.End, 5, CurveExtensionStyle.Line).PointAtEnd);
        Assert.Same(Box, Box.GetExtended(CurveEnd.End, 5, CurveExtensionStyle.Line));

        // The collinear pieces 0–5 and 5–10 merge into one 10-long segment beside the vertical
        // one.
        var merged = new[] { Segment(0, 0, 5, 0), Segment(5, 0, 10, 0), Segment(10, 0, 10, 10) }.SimplifyAndSegmentize();
        Assert.Equal(new[] { 10.0, 10.0 }, merged.Select(c => c.GetLength()));

        var ordered = new List<Curve>();
        // Each insert keeps the list longest first, so lengths 2, 10, 5, 1 end up as 10, 5, 2, 1.
        foreach (var length in new[] { 2.0, 10, 5, 1 }) Segment(0, 0, length, 0).InsertInCurvesOrderedByLengthList(ordered);
        Assert.Equal(new[] { 10.0, 5, 2, 1 }, ordered.Select(c => c.GetLength()));

        var rational = Square().ToNurbsCurve();
        // Weight 0.5 on control point 1 makes the curve rational; reprojection must carry that
        // weight over.
        rational.Points.SetPoint(1, rational.Points[1].Location, 0.5);
        Assert.Equal(0.5, ((NurbsCurve)rational.Reproject((x, y) => (2 * x, 2 * y))).Points[1].Weight);

        // The single polyline extrudes into one side face; with both flags set, two caps bring the
        // count to 3.
        Assert.Equal(3, Box.Extrude(new Vector3d(0, 0, 3), true, true).Faces.Count());
        Assert.Single(Box.Extrude(new Vector3d(0, 0, 3)).Faces);
    }
}

public class PolylineExtensionsTests
{
    private static readonly Plane XY = Plane.WorldXY;

    /// <summary>
    /// Inflates one polyline in the XY plane with mitred joins and polygon ends, so a closed input
    /// grows as a region.
    /// </summary>
    private static List<Polyline> Grow(Polyline pl, double distance) => pl.Inflate(XY, distance, JoinType.Miter, EndType.Polygon);

    [Fact]
    public void InflatesPolylinesWithClipper()
    {
        var square = Square();
        // The area-100 square grown by 1 on every side is 12 × 12 = 144, with mitred joins keeping
        // the corners square.
        Assert.Equal(144, Assert.Single(Grow(square, 1)).GetArea(), 6);
        // On a plane at z=5 the minimum corner is (-1,-1,5): the offset works in that plane and
        // keeps its elevation.
        var raised = new Plane(P(0, 0, 5), Vector3d.XAxis, Vector3d.YAxis);
        Assert.Equal(P(-1, -1, 5), Assert.Single(square.Inflate(raised, 1, JoinType.Miter, EndType.Polygon)).BoundingBox.Min);

        Assert.Same(square, Assert.Single(Grow(square, 0)));
        Assert.Throws<ArgumentException>(() => Grow(new Polyline([Point3d.Origin]), 1));
        Assert.Throws<ArgumentException>(() => square.Inflate(Plane.Unset, 1, JoinType.Miter, EndType.Polygon));

        var two = new List<Polyline> { Square(), Square(10, 20) };
        Assert.Equal(new[] { 144.0, 144 }, two.Inflate(XY, 1, JoinType.Miter, EndType.Polygon).Select(p => Math.Round(p.GetArea(), 6)));
        // A zero distance returns the input for one polyline but null for the list overload.
        Assert.Null(two.Inflate(XY, 0, JoinType.Miter, EndType.Polygon));
    }

    [Fact]
    public void OffsetsAndCombinesWithClipper()
    {
        // An open line offset by 1 becomes a band from y=-1 to 1 whose ends stay at x=0 and 10, so
        // the ends are cut flat, not rounded or extended.
        var line = Assert.Single(new List<Polyline> { new([P(0, 0), P(10, 0)]) }.Clipper2Offset(1, 0.01));
        Assert.Equal(new BoundingBox(0, -1, 0, 10, 1, 0).ToString(), line.GetBoundingBox(true).ToString());
        Assert.Equal(144, Assert.Single(new List<Polyline> { Square() }.Clipper2Offset(1, 0.01)).GetArea(), 6);
        Assert.Equal(0.36, Assert.Single(new List<Polyline> { Square(0.4) }.Clipper2Offset(0.1, 0.001)).GetArea(), 6);

        var up = new Vector3d(0, 0, 5);
        var overlap = Assert.Single(Square().MovePolylineByVector(up).IntersectionClipper(Square(10, 5).MovePolylineByVector(up)));
        Assert.Equal(new BoundingBox(5, 0, 5, 10, 10, 5).ToString(), overlap.GetBoundingBox(true).ToString());
        Assert.Null(new Polyline([P(0, 0), P(1, 0)]).IntersectionClipper(Square()));

        // The two squares of area 100 overlap over 50, so the union is 100 + 100 − 50 = 150 and
        // the difference is 100 − 50 = 50.
        Assert.Equal(150, Assert.Single(new[] { Square(), Square(10, 5) }.CreateBooleanUnionClipper2()).GetArea(), 6);
        Assert.Equal(50, Assert.Single(Square().CreateBooleanDifferenceClipper2([Square(10, 5)])).GetArea(), 6);
    }

    [Fact]
    public void OrientsClosesAndMeasuresPolylines()
    {
        var square = Square();
        // The sample square starts counter-clockwise, so this call reports no change.
        // MakeClockwise then reverses it in place and reports true, leaving (0,10) at index 1.
        Assert.False(square.MakeCounterClockwise(XY));
        Assert.True(square.MakeClockwise(XY));
        Assert.Equal(P(0, 10), square[1]);
        Assert.True(square.MakeCounterClockwise(XY));
        Assert.False(new Polyline([P(0, 0), P(1, 0)]).MakeClockwise(XY));
        Assert.True(new Polyline([P(0, 0), P(10, 0), P(10, 10), P(0, 0.0005)]).MakeClosed(0.001).IsClosed);

        // On a 10-long line the dashes run 1–3, 4–6 and 7–9: each dash is 2 long, and a gap of 1
        // comes before each one.
        var dashes = new Polyline([P(0, 0), P(10, 0)]).GetDashed(2, 1);
        Assert.Equal(new[] { (1.0, 3.0), (4.0, 6.0), (7.0, 9.0) }, dashes.Select(d => (Math.Round(d[0].X, 9), Math.Round(d[^1].X, 9))));

        var path = new Polyline([P(0, 0), P(5, 0), P(10, 0), P(10, 20)]);
        Assert.Equal(new Line(P(10, 0), P(10, 20)), path.GetLongestSegment());
        Assert.False(new Polyline([Point3d.Origin]).GetLongestSegment().From.IsValid);
        Assert.True(square.ContainsOrCoincides2D(P(5, 5), 0.001));
        Assert.True(square.ContainsOrCoincides2D(P(10, 5), 0.001));
        Assert.False(square.ContainsOrCoincides2D(P(15, 5), 0.001));

        var moved = path.MovePolylineByVector(new Vector3d(0, 0, 1));
        // IsEqualTo tolerates a 0.0005 shift in z but not a whole unit.
        Assert.True(moved.IsEqualTo(path.MovePolylineByVector(new Vector3d(0, 0, 1.0005))));
        Assert.False(moved.IsEqualTo(path));
        Assert.False(path.IsEqualTo(square));
    }

    [Fact]
    public void WritesAndReadsTheTextForm()
    {
        var pl = new Polyline([P(0, 0, 1), P(10, 0, 1), P(10, 5, 1)]);
        Assert.Equal("[(0,0),(10,0),(10,5)]", pl.ConvertPolylineToString());
        Assert.Equal(new[] { (0.0, 0.0), (10, 0), (10, 5) }, GeometrySerializers.StringToPolyline2d(pl.ConvertPolylineToString()));
        // Only the two-number entry is read; the three-number and non-numeric entries are skipped.
        Assert.Equal(new[] { (1.0, 2.0) }, GeometrySerializers.StringToPolyline2d("(1,2) (1,2,3) (a,b)"));
        Assert.StartsWith("[[0, 0],[10, 0],[10, 5]", pl.ToStringPolyline2d());
        Assert.Equal(new[] { 10.0, 5, 1 }, pl.PolylineToNumbers().Last());
    }

    [Fact]
    public void EditsPolylineCurvesPointByPoint()
    {
        var pc = new PolylineCurve([P(0, 0), P(10, 0), P(10, 10)]);
        Assert.Equal(P(5, 0), pc.Subdivide(P(5, 0)).Point(1));
        Assert.Throws<ApplicationException>(() => pc.Subdivide(P(5, 5)));
        Assert.Same(pc, pc.InsertPoint(1, Point3d.Origin));
        Assert.Null(pc.SwapPoint(3, Point3d.Origin));
        Assert.Equal(P(1, 1, 1), pc.SwapPoint(0, P(1, 1, 1)).Point(0));
        Assert.Equal(new Point3d[] { P(5, 0), P(10, 0), P(10, 5) },
            pc.GetSubPolylineBetween(P(5, 0), P(10, 5)).GetPoints());
        Assert.Equal(P(10, 10), pc.ReversePolyline().Point(0));

        // pc ends at (10,10) where the other curve starts, so the shared point counts once: 3 + 2
        // − 1 = 4.
        var joined = pc.Union(new PolylineCurve([P(10, 10), P(0, 10)]));
        Assert.Equal(4, joined.PointCount);
        Assert.Same(pc, new PolylineCurve([Point3d.Origin]).Union(pc));
        // Cleanse drops the Unset point and the repeated origin, leaving (0,0) and (1,0).
        Assert.Equal(2, new PolylineCurve([Point3d.Unset, Point3d.Origin, Point3d.Origin, P(1, 0)]).Cleanse().PointCount);

        var segments = pc.GetDirectedSegments().ToList();
        Assert.Single(pc.GetSegmentsFrom(pc.GetSegment(1)));
        Assert.Equal(pc.GetPoints(), segments.GetPolyline().GetPoints());
        // Each result is the perpendicular foot in plan. For (0,2) on y=x, t = (0·5 + 2·5)/50 =
        // 0.2, giving (1,1).
        Assert.Equal(P(10, 3), new LineCurve(P(10, 0), P(10, 9)).ClosestPointXY(P(1, 3)));
        Assert.Equal(P(4, 0), new LineCurve(P(0, 0), P(9, 0)).ClosestPointXY(P(4, 7)));
        Assert.Equal(P(1, 1), new LineCurve(P(0, 0), P(5, 5)).ClosestPointXY(P(0, 2)));
    }
}
