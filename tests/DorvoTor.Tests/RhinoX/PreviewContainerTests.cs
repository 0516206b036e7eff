/*
 * Tests the preview containers. A shared Samples class builds small planar geometry and a
 * Container holding six previews of different kinds. The tests combine, copy, move, filter and
 * unpack such containers, then check the results through the containers' own lists and queries.
 * The gradient hatch that Container adds takes no name argument, and the name lists show it as
 * "Hatches2D" whatever tag the other five names carry.
 */
using System.Drawing;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.RhinoX.Preview;
using DorvoTor.RhinoX.Preview.Containers;
using DorvoTor.RhinoX.Preview.PreviewTypes;
using DorvoTor.RhinoX.Primitives;
using Rhino.Display;
using Rhino.Geometry;
using Xunit;
using static DorvoTor.Tests.RhinoX.Samples;

namespace DorvoTor.Tests.RhinoX;

internal static class Samples
{
    public static Point3d P(double x, double y, double z = 0) => new(x, y, z);

    /// <summary>
    /// Closed outline running counter-clockwise from (x, y), with its fifth point repeating the
    /// first, so Square(4) spans 0..4 in X and Y at Z 0.
    /// </summary>
    public static Polyline Square(double size = 10, double x = 0, double y = 0) =>
        new([new(x, y, 0), new(x + size, y, 0), new(x + size, y + size, 0), new(x, y + size, 0), new(x, y, 0)]);

    public static Curve Segment(double x0, double y0, double x1, double y1) => new LineCurve(P(x0, y0), P(x1, y1));

    /// <summary>
    /// Plate(2, 20) is a 2 by 2 face from X 20 to 22, taken as the first brep CreatePlanarBreps
    /// returns at tolerance 0.001.
    /// </summary>
    public static Brep Plate(double size = 10, double x = 0) => Brep.CreatePlanarBreps(Square(size, x).ToNurbsCurve(), 0.001)[0];

    public static Mesh SquareMesh(double size = 10) => Mesh.CreateFromBrep(Plate(size), MeshingParameters.Minimal)[0];

    public static StrokeMaterial Stroke(string name) => new(name, Colour.FromRGB(200, 0, 0), 2);

    public static FillMaterial Fill(string name) => new(name, Colour.FromRGB(0, 0, 200), 0);

    /// <summary>A curve, a hatch, a gradient hatch, a mesh, a point and a plane, named after their materials.</summary>
    public static PreviewContainer_RH Container(string tag = "")
    {
        // Apart from the gradient hatch, every name is the tag plus a material name, so
        // RhinoDocumentTests can pass a GUID tag and find each preview on its own layer.
        var pc = new PreviewContainer_RH();
        pc.Curves.Add(new CurvePreview_RH(Square().ToPolylineCurve(), Stroke(tag + "wall")));
        pc.PreviewHatch(Square().ToNurbsCurve(), Fill(tag + "floor"));
        // The conduit test records this hatch as DrawGradientHatch in Lime with thickness 3.
        pc.Preview(Hatch.Create(Square(4).ToNurbsCurve(), 0, 0, 1, 0.001)[0], [new ColorStop(Color.Red, 0), new ColorStop(Color.Blue, 1)],
            Point3d.Origin, P(4, 0), true, 1, 3, Color.Lime);
        pc.Meshes.Add(new MeshPreview_RH(SquareMesh(), Fill(tag + "slab")));
        pc.Points.Add(new PointPreview_RH(P(1, 2, 3), Color.Red, tag + "dot"));
        pc.Planes.Add(new PlanePreview_RH(Plane.WorldXY, tag + "axes"));
        return pc;
    }
}

public class PreviewContainerTests
{
    private static Transform Move(double x, double y = 0, double z = 0) => Transform.Translation(new Vector3d(x, y, z));

    [Fact]
    public void AddConcatAndClearCoverEveryList()
    {
        // a holds six previews and b holds seven, counting its point cloud, so joining them gives
        // 13.
        var a = Container("a");
        var b = Container("b");
        b.PointCloud.Add(new PointCloudPreview_RH(new PointCloud([Point3d.Origin]), Color.Red, 2, "cloud"));

        // Concat returns a new container and leaves a at six. Add then appends b to a in place,
        // giving the same objects in the same order as joined.
        var joined = a.Concat(b);
        Assert.Equal(13, joined.GetDisplayableObjects().Count());
        Assert.Equal(6, a.GetDisplayableObjects().Count());

        a.Add(b);
        Assert.Equal(joined.GetDisplayableObjects(), a.GetDisplayableObjects());

        a.ClearPreview();
        Assert.Empty(a.GetAllPreviewObjects());
    }

    [Fact]
    public void DeepCopyIsIndependentOfTheOriginal()
    {
        var pc = Container();
        pc.PointCloud.Add(new PointCloudPreview_RH(new PointCloud([Point3d.Origin]), Color.Red, 2, "cloud"));
        // The copy moves 7 up in Z while the original's curve, mesh, hatch, point and cloud keep
        // their places, so no geometry may be shared; the names stay equal.
        var copy = pc.DeepCopy();
        copy.Transform(Move(0, 0, 7));

        Assert.Equal(0, pc.Curves[0].Curve.PointAtStart.Z);
        Assert.Equal(0, pc.Meshes[0].Mesh.GetBoundingBox(true).Min.Z);
        Assert.Equal(0, pc.Hatches[0].Hatch.GetBoundingBox(true).Min.Z);
        Assert.Equal(P(1, 2, 3), pc.Points[0].Location);
        Assert.Equal(7, copy.PointCloud[0].GetBoundingBox().Min.Z);
        Assert.Equal(0, pc.PointCloud[0].GetBoundingBox().Min.Z);
        Assert.Equal(pc.GetPreviewNames(), copy.GetPreviewNames());
    }

    [Fact]
    public void TransformMovesEveryPreview()
    {
        var pc = Container();
        var outline = new Polyline2d([new(0, 0), new(4, 0), new(4, 4), new(0, 0)]);
        pc.Extrusions.Add(new ExtrusionPreview_RH(new Extrusion_RH(outline, 3, true), Fill("block")));
        pc.Polylines.Add(new PolylinePreview_RH(Square(), Stroke("outline")));
        pc.Lines.Add(new LinePreview_RH(new Line(P(0, 0), P(1, 0)), Stroke("edge")));
        pc.Texts.Add(new TextPreview_RH("A", Plane.WorldXY, Color.Red, 1, "label"));
        // Both texts end at X 5 after one move, so each was moved exactly once and neither through
        // the other.
        pc.Texts.Add(pc.Texts[0].DeepCopy());
        pc.TextDots.Add(new TextDotPreview_RH("B", P(0, 0), Color.Red, "tag"));
        pc.Hatches.Add(new HatchPreview_RH(Square(), Fill("plot")));

        pc.Transform(Move(5));

        Assert.Equal(P(5, 0), pc.Texts[0].TextEntity.Plane.Origin);
        Assert.Equal(P(5, 0), pc.Texts[0].TopViewTextEntity.Plane.Origin);
        Assert.Equal(P(5, 0), pc.Texts[1].TextEntity.Plane.Origin);
        Assert.Equal(5, pc.TextDots[0].TextDot.GetBoundingBox(true).Min.X);
        Assert.Equal(P(5, 0), pc.Polylines[0].Polyline[0]);
        Assert.Equal(P(5, 0), pc.Lines[0].Line.From);
        Assert.Equal(P(5, 0), pc.Curves[0].Curve.PointAtStart);
        Assert.Equal(5, pc.Hatches[0].GetBoundingBox().Min.X);
        Assert.Equal(5, pc.Hatches[1].Hatch.GetBoundingBox(true).Min.X);
        Assert.Equal(5, pc.GradientHatches[0].Hatch.GetBoundingBox(true).Min.X);
        Assert.Equal(5, pc.Meshes[0].Mesh.GetBoundingBox(true).Min.X);
        Assert.Equal(P(6, 2, 3), pc.Points[0].Location);
        Assert.Equal(P(5, 0), pc.Planes[0].Plane.Origin);
        // The extrusion keeps the move in its Transformation, whose M03 entry holds the X shift 5,
        // and its bounding box must report the moved box from X 5 to 9.
        Assert.Equal(5, pc.Extrusions[0].Extrusion.Transformation.M03);
        Assert.Equal(new BoundingBox(5, 0, -0.5, 9, 4, 3).ToString(), pc.Extrusions[0].GetBoundingBox().ToString());
    }

    [Fact]
    public void FiltersVisibilityByNames()
    {
        var pc = Container();
        // A second "wall" curve makes seven objects but still six distinct names, which
        // GetPreviewNames returns sorted.
        pc.Curves.Add(new CurvePreview_RH(Segment(0, 0, 1, 0), Stroke("wall")));
        Assert.Equal(new[] { "axes", "dot", "floor", "Hatches2D", "slab", "wall" }.OrderBy(n => n), pc.GetPreviewNames());

        string[] Visible() => pc.GetDisplayableObjects().Where(o => o.IsVisible).Select(o => o.Name).Distinct().OrderBy(n => n).ToArray();

        pc.UpdateVisibility(new PreviewFilter_RH(["dot", "floor"], null));
        Assert.Equal(new[] { "axes", "Hatches2D", "slab", "wall" }.OrderBy(n => n), Visible());

        // The second list shows only the names given. Each filter is applied from scratch, so dot
        // comes back.
        pc.UpdateVisibility(new PreviewFilter_RH([], ["wall", "dot"]));
        Assert.Equal(new[] { "dot", "wall" }, Visible());

        // A name in both lists stays visible: wall is shown and slab is hidden.
        pc.UpdateVisibility(new PreviewFilter_RH(["wall", "slab"], ["wall"]));
        Assert.Equal(new[] { "wall" }, Visible());

        pc.UpdateVisibility(new PreviewFilter_RH(null, null));
        Assert.Equal(6, Visible().Length);
    }

    [Fact]
    public void UnpacksNestedInstancesThroughTheGeometryTable()
    {
        var inner = new PreviewContainer_RH();
        inner.Points.Add(new PointPreview_RH(P(1, 0), Color.Red, "p"));
        var leaf = new PreviewContainer_RH();
        leaf.Points.Add(new PointPreview_RH(P(1, 0), Color.Red, "n"));
        leaf.Planes.Add(new PlanePreview_RH(Plane.WorldXY, "n"));
        var quarter = Transform.Rotation(Math.PI / 2, Vector3d.ZAxis, Point3d.Origin);
        var nested = new InstancedPreviewContainer_RH(leaf, [quarter]);

        // Transforms compose from leaf outward: leaf's point (1, 0) turns to (0, 1), then moves to
        // (10, 1) and (20, 1).
        var table = new PreviewGeometryTable_RH(new PreviewContainer_RH(), [new InstancedPreviewContainer_RH(inner, [Move(10), Move(20)], [nested])]);
        table.Add(new PreviewGeometryTable_RH(new PreviewContainer_RH(), [new InstancedPreviewContainer_RH(inner, [Move(0, 0, 5)])]));
        var unpacked = table.Unpack();

        // Rounds to 9 places because the quarter turn leaves floating-point residue near zero.
        Point3d Round(Point3d p) => new(Math.Round(p.X, 9), Math.Round(p.Y, 9), Math.Round(p.Z, 9));
        // Order: the inner points for each placement, then the nested points, then the points from
        // the added table, placed at (1, 0, 5).
        Assert.Equal(new Point3d[] { P(11, 0), P(21, 0), P(10, 1), P(20, 1), P(1, 0, 5) },
            unpacked.Points.Select(p => Round(p.Location)));
        Assert.Equal(new Point3d[] { P(10, 0), P(20, 0) }, unpacked.Planes.Select(p => Round(p.Plane.Origin)));
        Assert.Equal(1, unpacked.Planes[0].Plane.XAxis.Y, 9);
        // Unpack leaves the source container untouched, and a second Unpack again yields five
        // points, so results do not accumulate.
        Assert.Equal(P(1, 0), inner.Points[0].Location);
        Assert.Equal(5, table.Unpack().Points.Count);
    }
}
