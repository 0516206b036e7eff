/*
 * Checks point, vector, transform, conversion, mesh and reprojection helpers with xUnit against
 * worked coordinates. The tests cover closest-point searches that skip Point3d.Unset, curve
 * division, and vector rotation and projection. They also cover round trips between Rhino
 * Transform and Matrix3D and between Rhino and DorvoTor primitives, Y-to-Z mapping of meshes and
 * previews, culture-independent polyline text, mirrored plane-to-plane moves, Polyline2d, mesh
 * grid points and reprojection around a true centre. The culture test swaps
 * CultureInfo.CurrentCulture and restores it in a finally block so later tests run unaffected.
 */
using System.Drawing;
using System.Globalization;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Primitives;
using DorvoTor.RhinoX.Converters;
using DorvoTor.RhinoX.Extensions;
using DorvoTor.RhinoX.Preview.PreviewTypes;
using DorvoTor.RhinoX.Primitives;
using DorvoTor.RhinoX.Serializers;
using Rhino.Geometry;
using Xunit;
using static DorvoTor.Tests.RhinoX.Samples;
using BoundingBox = Rhino.Geometry.BoundingBox;
using Plane = Rhino.Geometry.Plane;

namespace DorvoTor.Tests.RhinoX;

public class PointAndVectorExtensionsTests
{
    [Fact]
    public void FindsClosestPointsSkippingInvalidOnes()
    {
        // The Unset entry at index 0 is skipped, so (1,1) at index 2 is nearest. A list holding
        // only Unset gives Unset, and an empty list gives index -1.
        var pts = new[] { Point3d.Unset, P(5, 0), P(1, 1) };
        Assert.Equal(P(1, 1), Point3d.Origin.GetClosestPoint(pts));
        Assert.Equal((P(1, 1), 2), Point3d.Origin.GetClosestPointWithIndex(pts));
        Assert.Equal(Point3d.Unset, Point3d.Origin.GetClosestPoint(pts[..1]));
        Assert.Equal(-1, Point3d.Origin.GetClosestPointWithIndex([]).index);
        // (5,0) at index 1 lies 0.5 from (5,0.5), within 1; nothing lies within 1 of (9,9).
        Assert.Equal(1, pts.GetFirstPointWithinDistanceIndex(P(5, 0.5), 1));
        Assert.Equal(-1, pts.GetFirstPointWithinDistanceIndex(P(9, 9), 1));
        // One entry per curve in the given order: 1 to the line at y=5, 4 to the line at y=0.
        Assert.Equal(new[] { 1.0, 4 }, P(3, 4).GetClosestPoints([Segment(0, 5, 9, 5), Segment(0, 0, 9, 0)]).Select(o => o.distance));
    }

    [Fact]
    public void MovesDividesAndChainsPoints()
    {
        var pts = new List<Point3d> { P(1, 0) };
        Assert.Equal(P(1, 2), pts.Move(new Vector3d(0, 2, 0))[0]);
        Assert.Equal(P(1, 0, 3), pts.Transform(Transform.Translation(new Vector3d(0, 0, 3)))[0]);

        var line = Segment(0, 0, 9, 0);
        // A 9-long line divided at most 3 apart gives inner points 3 and 6; the CurveEnd flag adds
        // the start, the end or both.
        Assert.Equal(new[] { 3.0, 6 }, line.DivideMaxLength(3, CurveEnd.None).Select(p => p.X));
        Assert.Equal(new[] { 0.0, 3, 6 }, line.DivideMaxLength(3, CurveEnd.Start).Select(p => p.X));
        Assert.Equal(new[] { 0.0, 3, 6, 9 }, line.DivideMaxLength(3, CurveEnd.Both).Select(p => p.X));
        Assert.Equal(6, line.DivideMaxLength(3, CurveEnd.End, 18).Count);

        Assert.True(P(1, 1, 1).IsDuplicate(P(1.0000001, 1, 1)));
        Assert.False(P(100000, 1, 1).IsDuplicate(P(100000.001, 1, 1)));
        // The points come back ordered 0, 1, 5, 10 along x and, with true, closed by repeating the
        // start.
        var chain = PointExtensions.FindPolyline([P(0, 0), P(10, 0), P(1, 0), P(5, 0)], true);
        Assert.Equal(new[] { 0.0, 1, 5, 10, 0 }, chain.Select(p => p.X));
    }

    [Fact]
    public void RotatesProjectsAndTurnsVectorsInward()
    {
        static (double, double, double) V(Vector3d v) => (v.X, v.Y, v.Z);
        // The default rotation is clockwise, taking +X to -Y; counterclockwise takes it to +Y.
        Assert.Equal((0, -1, 0), V(Vector3d.XAxis.Rotate90()));
        Assert.Equal((0, 1, 0), V(Vector3d.XAxis.Rotate90(Vector3dExtensions.Rotate90Style.Counterclockwise)));
        // Lengths 2 and 3 differ, yet the bisector is exactly (√0.5, √0.5), a unit vector halfway
        // between the two directions.
        var bisector = new Vector3d(2, 0, 0).GetBisector(new Vector3d(0, 3, 0));
        Assert.Equal(Math.Sqrt(0.5), bisector.X, 12);
        Assert.Equal(Math.Sqrt(0.5), bisector.Y, 12);
        // Only the direction of the target matters: (3,4) onto a 2-long x vector gives (3,0,0),
        // and a zero target gives zero.
        Assert.Equal(new Vector3d(3, 0, 0), new Vector3d(3, 4, 0).Project(new Vector3d(2, 0, 0)));
        Assert.Equal(Vector3d.Zero, new Vector3d(3, 4, 0).Project(Vector3d.Zero));

        var line = Segment(0, 0, 10, 0);
        // For a line along +x in world XY, Inside points to +y and Outside to -y.
        Assert.Equal(1, line.Perpendicular(0.5, Vector3dExtensions.PerpVectorSide.Inside, Plane.WorldXY).Y, 12);
        Assert.Equal(-1, line.Perpendicular(0.5, Vector3dExtensions.PerpVectorSide.Outside, Plane.WorldXY).Y, 12);
        // Reversed, the square runs clockwise, with point 1 now (0,10). Inside at parameter 0.5 on
        // its left edge still points inward, along +x.
        var clockwise = Square().ToPolylineCurve();
        clockwise.Reverse();
        Assert.Equal(1, clockwise.GetClosedCurvePerpendicularVector(0.5, Vector3dExtensions.PerpVectorSide.Inside).X, 12);
        Assert.Equal(P(0, 10), clockwise.Point(1));
        Assert.Equal(Vector3d.Unset, line.GetClosedCurvePerpendicularVector(0.5, Vector3dExtensions.PerpVectorSide.Inside));
    }
}

public class TransformAndConverterTests
{
    [Fact]
    public void ConvertsTransformsToMatricesAndBack()
    {
        // The matrix keeps the same 4×4 array in both directions, and points mapped by either type
        // agree to 12 digits.
        var t = Transform.Rotation(0.3, new Vector3d(1, 2, 3), P(4, 5, 6)) * Transform.Translation(new Vector3d(7, 8, 9));
        var m = t.ToMatrix3D();
        Assert.Equal(t.ToArray4x4(), m.M);
        Assert.Equal(t.ToArray4x4(), m.ToTransform().ToArray4x4());
        var p = (t * P(1, 2, 3)).ToPoint3D();
        var q = new Point3D(1, 2, 3).Transform(m);
        Assert.Equal(p.X, q.X, 12);
        Assert.Equal(p.Z, q.Z, 12);
    }

    [Fact]
    public void MapsYToZAsTheGeometryLibraryDoes()
    {
        // Rhino's Y-to-Z transforms must equal Matrix3D's map-Z-to-Y matrices entry for entry.
        Assert.Equal(Matrix3D.CreateMapZToY().M, TransformExtensions.GetMapYToZTransformation().ToArray4x4());
        Assert.Equal(Matrix3D.CreateMapBackZToY().M, TransformExtensions.GetMapBackYToZTransformation().ToArray4x4());

        var mesh = SquareMesh();
        // y=10 maps to z=-10, and the source mesh still reaches y=10 afterwards, so MapYtoZ leaves
        // it unchanged.
        var mapped = mesh.MapYtoZ().GetBoundingBox(true);
        Assert.Equal(-10, mapped.Min.Z, 12);
        Assert.Equal(10, mesh.GetBoundingBox(true).Max.Y);

        var preview = new CurvePreview_RH(Segment(0, 0, 0, 5), Color.Red, 1, "c");
        // The segment up to y=5 maps to z=-5, and mapping back restores y=5.
        Assert.Equal(-5, preview.MapYToZ().GetBoundingBox().Min.Z, 12);
        Assert.Equal(5, preview.MapBackYToZ().GetBoundingBox().Max.Y, 12);
    }

    [Fact]
    public void MapsWhatPreviewsDrawYToZWithTheirGeometry()
    {
        var line = new LinePreview_RH(new Line(P(0, 1), P(2, 1)), Color.Red, 1, "l");
        var polyline = new PolylinePreview_RH(new Polyline([P(0, 1), P(2, 1)]), Stroke("p"));
        var hatch = new HatchPreview_RH(Square(2, 0, 1), Fill("h"));
        var text = new TextPreview_RH("A", new Plane(P(1, 1), Vector3d.XAxis, Vector3d.YAxis), Color.Red, 1, "t");
        var dot = new TextDotPreview_RH("B", P(1, 1), Color.Red, "d");
        var copy = text.DeepCopy();
        PreviewBase_RH[] previews = [line, polyline, hatch, text, dot, copy];
        static Point3d Centre(BoundingBox box) => box.Min + (box.Max - box.Min) / 2;
        // Each gap is the distance between a preview's drawable geometry and its reported box; the
        // last one compares the deep copy's text plane with the original's.
        double[] Gaps() => [line.Line.From.DistanceTo(line.GetBoundingBox().Min), polyline.Polyline[0].DistanceTo(polyline.GetBoundingBox().Min),
            Centre(hatch.Hatch.GetBoundingBox(true)).DistanceTo(Centre(hatch.GetBoundingBox())), text.TextEntity.Plane.Origin.DistanceTo(Centre(text.GetBoundingBox())),
            text.TopViewTextEntity.Plane.Origin.DistanceTo(Centre(text.GetBoundingBox())), Centre(dot.TextDot.GetBoundingBox(true)).DistanceTo(Centre(dot.GetBoundingBox())),
            copy.TextEntity.Plane.Origin.DistanceTo(text.TextEntity.Plane.Origin)];

        // The line is mapped alone first, taking y=1 to z=-1, so the range below skips it; all six
        // are then mapped back together.
        Assert.Equal(-1, line.MapYToZ().GetBoundingBox().Min.Z, 12);
        Array.ForEach(previews[1..], o => o.MapYToZ());
        // Zero gaps after both moves mean the boxes, both text entities and the copy follow the
        // mapped geometry.
        Assert.All(Gaps(), gap => Assert.Equal(0, gap, 9));
        Array.ForEach(previews, o => o.MapBackYToZ());
        Assert.All(Gaps(), gap => Assert.Equal(0, gap, 9));
    }

    [Fact]
    public void ReadsBackThePolylineTextItWrites()
    {
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // de-DE writes decimals with a comma, so these round trips hold only if writer and
            // parser ignore the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var text = new Polyline([P(0.5, 0), P(10, 2.25)]).ToStringPolyline2d();
            Assert.Equal(new[] { (0.5, 0.0), (10, 2.25) }, GeometrySerializers.StringToPolyline2d(text));
            Assert.Equal(new[] { (0.5, 0.0), (10, 2.25) }, GeometrySerializers.StringToPolyline2d(new Polyline([P(0.5, 0), P(10, 2.25)]).ConvertPolylineToString()));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void MovesBetweenPlanesMirroringOppositeNormals()
    {
        var flipped = new Plane(P(0, 0, 2), Vector3d.XAxis, -Vector3d.YAxis);
        // The flipped plane's normal is -Z, so the move mirrors y instead of turning z over:
        // (1,2,3) becomes (1,-2,3+2) = (1,-2,5). With matching normals it is a plain lift by 2.
        Assert.Equal(P(1, -2, 5), Plane.WorldXY.GetXFormPlaneToPlaneWithMirror(flipped) * P(1, 2, 3));
        var raised = new Plane(P(0, 0, 2), Vector3d.XAxis, Vector3d.YAxis);
        Assert.Equal(P(1, 2, 5), Plane.WorldXY.GetXFormPlaneToPlaneWithMirror(raised) * P(1, 2, 3));
        var curve = new LineCurve(P(1, 2, 3), P(1, 2, 4));
        // The curve version works in place, moving the end (1,2,4) to (1,-2,6).
        curve.TransformPlaneToPlaneWithMirrorCase(Plane.WorldXY, flipped);
        Assert.Equal(P(1, -2, 6), curve.PointAtEnd);
    }

    [Fact]
    public void ConvertsBetweenRhinoAndDorvoTorGeometry()
    {
        var plane = new Plane(P(1, 2, 3), Vector3d.XAxis, Vector3d.ZAxis);
        Assert.Equal(plane, plane.ToPlane3D().ToRhinoPlane());
        Assert.Equal(new Vector3d(1, 2, 3), new Vector3d(1, 2, 3).ToVector3D().ToRhinoVector3d());
        var line = new Line(P(1, 2, 3), P(4, 5, 6));
        Assert.Equal(line, line.ToLine3D().ToRhino());
        Assert.Equal(new Line(P(1, 2), P(4, 5)), line.ToLine2D().ToLine());
        Assert.False(Point3d.Unset.ToPoint3D().IsValid);
        Assert.False(Point3d.Unset.ToPoint2D().IsValid);
        Assert.Equal(Point3d.Unset, Point3D.Invalid.ToPoint3d());

        var pl = new Polyline([P(0, 0, 1), P(4, 0, 2), P(4, 3, 3)]);
        // ToPolyline flattens z to 0, and both 2D round trips are compared with that flattened
        // form, while ToPolyline3D keeps z.
        Assert.Equal(new[] { 0.0, 0, 0 }, pl.ToPolyline().Select(p => p.Z));
        Assert.Equal(pl.ToPolyline(), pl.ToPolyline2d().ToPolyline2D().ToPolyline2d().ToPolyline());
        Assert.Equal(pl.ToPolyline(), pl.ToPolyline2D().ToRhinoPolyline());
        Assert.Equal(pl, Assert.Single(new[] { pl }.ToPolyline3D().ToRhino()));
        Assert.Equal(new Vector3d(1, 2, 0), new Vector3d(1, 2, 3).ToVector2D().ToVector3d());

        var grid = new[,] { { P(1, 2, 3) }, { Point3d.Unset } };
        // A grid holding Unset survives the round trip, and a null grid converts to null.
        Assert.Equal(grid, grid.ToPoints3D().ToPoints3d());
        Assert.Null(((Point3D[,])null).ToPoints3d());

        var square = Square().ToPolylineCurve();
        // The closed square built from its segments has 5 points, with the start repeated at the
        // end; an argument of 0 throws InvalidDataException.
        Assert.Equal(5, square.ToPolyline2D_FromSegments().Points.Count);
        Assert.Equal(new Point2D(10, 10), square.ToPolyline2D_DensifyNonLinearSegments_Heavy().Points[2]);
        Assert.Throws<InvalidDataException>(() => square.ToPolyline2D_DensifyNonLinearSegments_Heavy(0));
    }

    [Fact]
    public void Polyline2dTellsValidityAndTransformsToACopy()
    {
        var open = new Polyline2d([new(0, 0), new(4, 0), new(4, 3)]);
        Assert.True(open.IsValid);
        // Repeated consecutive points, or a three-point path ending where it started, are invalid;
        // a gap of 1e-6 still counts as closed.
        Assert.False(new Polyline2d([new(0, 0), new(0, 0), new(4, 3)]).IsValid);
        Assert.False(new Polyline2d([new(0, 0), new(4, 0), new(0, 0)]).IsValid);
        Assert.True(new Polyline2d([new(0, 0), new(4, 0), new(4, 3), new(0, 0.000001)]).IsClosed);
        // The bounding box is padded to ±0.5 in z. Transform returns a moved copy, leaving the
        // original's point 1 at (4,0).
        Assert.Equal(new BoundingBox(0, 0, -0.5, 4, 3, 0.5).ToString(), open.GetBoundingBox().ToString());
        Assert.Equal(new Point2d(5, 0), open.Transform(Transform.Translation(new Vector3d(1, 0, 0))).Points[1]);
        Assert.Equal(new Point2d(4, 0), open.Points[1]);
    }
}

public class MeshExtensionsTests
{
    [Fact]
    public void PopulatesAPlateWithAGridOfPoints()
    {
        // A plate reaching 10 sampled every 5 gives a 3 × 3 grid; repeats and order are removed
        // before comparing.
        var points = SquareMesh().PopulateSquareGridPoints(5).Distinct().OrderBy(p => p.X).ThenBy(p => p.Y);
        Assert.Equal(from x in new[] { 0, 5, 10 } from y in new[] { 0, 5, 10 } select P(x, y), points);
    }
}

public class ReprojectionTests
{
    /// <summary>
    /// Twice doubles x and y; True lies 100 along x from Current at the origin.
    /// </summary>
    private static readonly ReprojectionDelegate Twice = (x, y) => (2 * x, 2 * y);
    private static readonly Point3d Current = Point3d.Origin, True = P(100, 0);

    [Fact]
    public void MovesToTheTrueCentreAndBack()
    {
        // Chained, (1,0) goes by to to (101,0), by Twice to (202,0) and by back to (2,0), which is
        // Twice(1,0): the true-centre shift cancels out.
        var (to, back) = ReprojectionHelpers.GetTransformsToTrueCenterAndBack_Rhino(Current, True, Twice);
        Assert.Equal(P(101, 0), to * P(1, 0));
        Assert.Equal(P(2, 0), back * P(202, 0));
        Assert.Equal(P(2, 4, 3), P(1, 2, 3).Reproject(Twice));
        Assert.Equal(P(4, 0), Segment(1, 0, 2, 0).Reproject(Twice).PointAtEnd);
    }

    [Fact]
    public void ReprojectsPreviewsAroundTheTrueCentre()
    {
        var curve = new CurvePreview_RH(Segment(1, 0, 2, 0), Color.Red, 1, "c");
        curve.Reproject(Current, True, Twice);
        Assert.Equal(P(4, 0), curve.Curve.PointAtEnd);

        var line = new LinePreview_RH(new Line(P(1, 0), P(2, 0)), Color.Red, 1, "l");
        line.Reproject(Current, True, Twice);
        Assert.Equal(new Line(P(2, 0), P(4, 0)), line.Line);

        var polyline = new PolylinePreview_RH(new Polyline([P(1, 0), P(2, 1)]), Stroke("p"));
        polyline.Reproject(Current, True, Twice);
        Assert.Equal(P(4, 2), polyline.Polyline[1]);

        // The mesh lifted to z=1 comes back spanning (0,0,2) to (2,2,2).
        var lifted = SquareMesh(1);
        lifted.Translate(new Vector3d(0, 0, 1));
        var mesh = new MeshPreview_RH(lifted, Fill("m"));
        mesh.Reproject(Current, True, Twice);
        Assert.Equal(new BoundingBox(0, 0, 2, 2, 2, 2).ToString(), mesh.Mesh.GetBoundingBox(true).ToString());
        Assert.Equal(P(2, 2), SquareMesh(1).Reproject(Current, True, Twice).GetBoundingBox(true).Max);

        // Hatches, breps and text dots refuse reprojection with NotSupportedException.
        Assert.Throws<NotSupportedException>(() => new HatchPreview_RH(Square(), Fill("h")).Reproject(Current, True, Twice));
        Assert.Throws<NotSupportedException>(() => new BrepPreview_RH(Plate(), Fill("b")).Reproject(Current, True, Twice));
        Assert.Throws<NotSupportedException>(() => new TextDotPreview_RH("t", Point3d.Origin, Color.Red, "t").Reproject(Current, True, Twice));
    }
}
