/*
 * Runs against the active Rhino document. Previews are drawn by a display conduit, baked onto
 * layers through Bakery and the PutToRhino extensions, and exported as Draco, 3dm and glTF. Tests
 * in the "Rhino document" collection run one at a time because they share Doc and its views. Each
 * test instance gets a fresh hex GUID in _tag, which it prefixes to every layer name it creates,
 * so On finds only that test's objects. Exports are read back as UTF-8 text through Decode.
 */
using System.Drawing;
using System.Text;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.RhinoX.Extensions;
using DorvoTor.RhinoX.Preview;
using DorvoTor.RhinoX.Preview.Conduits;
using DorvoTor.RhinoX.Preview.Containers;
using DorvoTor.RhinoX.Preview.PreviewTypes;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;
using static DorvoTor.Tests.RhinoX.Samples;

namespace DorvoTor.Tests.RhinoX;

[Collection("Rhino document")]
public class RhinoDocumentTests
{
    private static readonly RhinoDoc Doc = RhinoDoc.ActiveDoc;
    private readonly string _tag = Guid.NewGuid().ToString("N");

    /// <summary>
    /// The list holds the calls of the latest redraw, with calls from other drawers first. The
    /// conduit test therefore skips the count taken before its conduit existed.
    /// </summary>
    private static List<(string Method, string Geometry, Color Color, double Thickness)> Redraw()
    {
        Doc.Views.Redraw();
        return Doc.Views.ActiveView.DisplayPipeline.DrawCalls;
    }

    /// <summary>
    /// A missing layer gives the filter index int.MaxValue instead of dereferencing null.
    /// </summary>
    private List<RhinoObject> On(string layer) =>
        Doc.Objects.GetObjectList(new ObjectEnumeratorSettings { LayerIndexFilter = Doc.Layers.FindName(_tag + layer)?.Index ?? int.MaxValue }).ToList();

    [Fact]
    public void ConduitDrawsVisiblePreviewsOnRedrawAndNothingWhenDisabled()
    {
        int others = Redraw().Count;
        var conduit = new HelperConduit { PreviewContainer = Container() };
        try
        {
            // With floor hidden, the plain hatch draws nothing. That leaves the point, three axis
            // lines for the plane, the wall curve, the gradient hatch and the shaded slab, in that
            // order.
            conduit.PreviewContainer.UpdateVisibility(new PreviewFilter_RH(["floor"], null));
            var mine = Redraw().Skip(others).Select(c => (c.Method, c.Color.ToArgb(), c.Thickness));
            Assert.Equal(new[]
            {
                ("DrawPoint", Color.Red.ToArgb(), 1.0), ("DrawLine", Color.Red.ToArgb(), 1), ("DrawLine", Color.Green.ToArgb(), 1),
                ("DrawLine", Color.Blue.ToArgb(), 1), ("DrawCurve", Color.FromArgb(200, 0, 0).ToArgb(), 2),
                ("DrawGradientHatch", Color.Lime.ToArgb(), 3), ("DrawMeshShaded", Color.FromArgb(0, 0, 200).ToArgb(), 0),
            }, mine);

            // Disabling drops every call of this conduit, restoring the earlier count. The finally
            // block repeats this so a failed assertion cannot leave the conduit drawing in later
            // tests.
            conduit.Enabled = false;
            Assert.Equal(others, Redraw().Count);
        }
        finally
        {
            conduit.Enabled = false;
        }
    }

    [Fact]
    public void PutsVisiblePreviewsOnLayersNamedAfterThem()
    {
        var pc = Container(_tag);
        // Both hatches are hidden, so neither is baked and no floor layer is created.
        pc.UpdateVisibility(new PreviewFilter_RH(["Hatches2D", _tag + "floor"], null));
        pc.PutToRhino();

        var wall = Assert.Single(On("wall"));
        Assert.Equal(Color.FromArgb(200, 0, 0).ToArgb(), wall.Attributes.ObjectColor.ToArgb());
        Assert.Equal(10, wall.Geometry.GetBoundingBox(true).Max.X);
        // The plane bakes as three objects on one layer, coloured red, green and blue in that
        // order.
        Assert.Equal(new[] { Color.Red, Color.Green, Color.Blue }.Select(c => c.ToArgb()), On("axes").Select(o => o.Attributes.ObjectColor.ToArgb()));
        Assert.Equal(P(1, 2, 3), Assert.Single(On("dot")).Geometry.GetBoundingBox(true).Min);
        Assert.Single(On("slab"));
        Assert.Null(Doc.Layers.FindName(_tag + "floor"));
    }

    [Fact]
    public void BakeryFindsOrCreatesLayers()
    {
        // The child sits under the parent, joined by "::" in FullPath. Asking again without a
        // colour returns the same instance.
        var child = Bakery.CreateLayer(_tag + "child", _tag + "parent", Color.Blue);
        Assert.Equal($"{_tag}parent::{_tag}child", child.FullPath);
        Assert.Equal(Color.Blue, child.Color);
        Assert.Same(child, Bakery.CreateLayer(_tag + "child", _tag + "parent"));

        // A colour passed for an existing layer makes no new layer. The same child name under
        // another parent does, so layers are matched by their place, not by name alone.
        var top = Bakery.CreateLayer(_tag + "top");
        Assert.Same(top, Bakery.CreateLayer(_tag + "top", Color.Green));
        var sibling = Bakery.CreateLayer(_tag + "child", top);
        Assert.NotSame(child, sibling);
        Assert.Equal(top.Id, sibling.ParentLayerId);
        Assert.Same(sibling, Bakery.CreateLayer(_tag + "child", top));

        var made = (_tag + "new").GetNewOrExistingLayer();
        Assert.Same(made, (_tag + "new").GetNewOrExistingLayer());
        Assert.Equal(top.Index, Bakery.GetBakeHelpAttribute(_tag + "top").LayerIndex);
    }

    [Fact]
    public void BakeryAddsGeometryWithItsColourOnItsLayer()
    {
        // The returned id is the added object's, and its colour comes from the object rather than
        // the layer.
        var id = Square().ToNurbsCurve().PutToRhino(_tag + "lines", Color.Green);
        var curve = Assert.Single(On("lines"));
        Assert.Equal(id, curve.Id);
        Assert.Equal(Color.Green, curve.Attributes.ObjectColor);
        Assert.Equal(ObjectColorSource.ColorFromObject, curve.Attributes.ColorSource);

        // Without a colour, a point is baked in red (255, 0, 0).
        P(1, 1, 1).PutToRhino(_tag + "lines");
        Assert.Equal(Color.FromArgb(255, 0, 0), On("lines")[1].Attributes.ObjectColor);
        Assert.Equal(Guid.Empty, ((GeometryBase)null).PutToRhino(_tag + "lines"));
        Assert.Equal(Guid.Empty, Rectangle3d.Unset.PutToRhino(_tag + "lines"));

        var parent = Bakery.CreateLayer(_tag + "host");
        var sub = Segment(0, 0, 1, 0).PutToRhinoParentLayer(parent, _tag + "sub");
        Assert.Equal(parent.Id, sub.ParentLayerId);
        Assert.Single(On("sub"));

        new BakeObject(Square(), new ObjectAttributes(), _tag + "baked").PutToRhino();
        Assert.Single(On("baked"));

        // A plane with only its origin set lands on a layer whose name gains " Invalid plane
        // origin".
        new Plane { Origin = P(1, 1, 1) }.PutToRhino(1, _tag + "plane");
        Assert.Single(On("plane Invalid plane origin"));

        // Each grid cell gets a layer named by row and column, and the unset point in column 1
        // gets none.
        new[,] { { Point3d.Origin, Point3d.Unset } }.PutToRhino(_tag + "grid", null, true);
        Assert.Single(On("grid r:0 c:0"));
        Assert.Null(Doc.Layers.FindName($"{_tag}grid r:0 c:1"));
    }

    [Fact]
    public void BakesWhatThePreviewsDraw()
    {
        var dots = new PreviewContainer_RH();
        dots.TextDots.Add(new TextDotPreview_RH("A", P(0, 0), Color.Purple, _tag + "dot"));
        new PreviewGeometryTable_RH(new(), [new InstancedPreviewContainer_RH(dots, [Transform.Identity])]).Unpack().PutToRhino();
        Assert.Equal(Color.Purple.ToArgb(), Assert.Single(On("dot")).Attributes.ObjectColor.ToArgb());

        PreviewBase_RH[] reprojected = [new CurvePreview_RH(Segment(1, 0, 2, 0), Color.Red, 1, "c"),
            new LinePreview_RH(new Line(P(1, 0), P(2, 0)), Color.Red, 1, "l"), new PolylinePreview_RH(new Polyline([P(1, 0), P(2, 0)]), Stroke("p"))];
        foreach (var preview in reprojected)
        {
            // The mapping doubles X, so each segment ending at X 2 bakes with maximum X 4, for
            // curves, lines and polylines alike.
            preview.Reproject(Point3d.Origin, P(100, 0), (x, y) => (2 * x, 2 * y));
            preview.PutToRhino(_tag + "reprojected");
        }
        Assert.Equal(new[] { 4.0, 4, 4 }, On("reprojected").Select(o => o.Geometry.GetBoundingBox(true).Max.X));

        var unnamed = new PreviewContainer_RH();
        unnamed.Points.Add(new PointPreview_RH(P(0, 0, 1), Color.Red, null));
        unnamed.PutToRhino();
        // A point with a null name lands on a layer named "Layer" followed by two or more digits.
        Assert.Matches(@"^Layer \d\d+$", Doc.Layers.FindIndex(Doc.Objects.Last().Attributes.LayerIndex).Name);
    }

    [Fact]
    public void ConvertsLengthsFromTheModelUnits()
    {
        // The test requires a document in millimetres. 123 mm gives 12.3 cm, and 5 decimetres
        // gives 0.5 in metres.
        Assert.Equal(UnitSystem.Millimeters, Doc.ModelUnitSystem);
        Assert.Equal(12.3, UnitsExtensions.LenghtMetricUnitsToCm(123));
        Assert.Equal(0.5, UnitsExtensions.ConvertToSIbaseUnit(5, UnitsExtensions.ConvertFromRhinoUnitSystemToUnits(UnitSystem.Decimeters)));
    }

    private static PreviewContainer_RH Exportable()
    {
        var pc = new PreviewContainer_RH();
        // The order is blue mesh, red curve, then a green 2 by 2 plate at X 20. The export tests
        // depend on this order.
        pc.Meshes.Add(new MeshPreview_RH(SquareMesh(), Fill("slab")));
        pc.Curves.Add(new CurvePreview_RH(Square().ToPolylineCurve(), Stroke("wall")));
        pc.Breps.Add(new BrepPreview_RH(Plate(2, 20), new FillMaterial("roof", Colour.FromRGB(0, 200, 0), 0)));
        return pc;
    }

    private static string Decode(string base64) => Encoding.UTF8.GetString(Convert.FromBase64String(base64));

    [Fact]
    public void CompressesMeshesAndBrepsToDracoWithTheirColours()
    {
        var text = Decode(Exportable().CompressToDraco());
        var colours = text[(text.IndexOf(" colors ") + 8)..].Split(' ');
        // Colours are RGBA hex, one per vertex: four blue for the slab mesh, then four green for
        // the roof, and the curve adds none.
        Assert.Equal(Enumerable.Repeat("0000C8FF", 4).Concat(Enumerable.Repeat("00C800FF", 4)), colours);
    }

    [Fact]
    public void ExportsTo3dmAndGltfWithAMaterialPerPreview()
    {
        var lines = Decode(Exportable().ToRhino3dm()).Split('\n');
        Assert.Equal("3dm version=8 units=Centimeters tolerance=0.001", lines[0]);
        // After a header in centimetres come three materials, one per preview in order, with
        // diffuse written as ARGB hex.
        Assert.Equal(new[] { "diffuse=FF0000C8", "diffuse=FFC80000", "diffuse=FF00C800" }, lines[1..4].Select(l => l.Split(' ')[1]));
        // Keeping the first and third word of each object line shows the brep exported as a Mesh
        // using the third material.
        Assert.Equal(new[] { "Mesh material=0", "PolylineCurve material=1", "Mesh material=2" }, lines[4..].Select(l => string.Join(" ", l.Split(' ').Where((_, i) => i is 0 or 2))));

        // ToGLTF writes compressed.glb to the desktop: let a temporary folder be the desktop.
        var dir = Directory.CreateTempSubdirectory("dorvotor-gltf-");
        var desktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
        try
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", dir.FullName);
            Assert.Null(Exportable().ToGLTF());
            // ToGLTF returns null, and the lines it writes equal the 3dm export without its
            // header.
            Assert.Equal(lines[1..], File.ReadAllLines(Path.Combine(dir.FullName, "compressed.glb")));
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            dir.Delete(true);
        }
    }
}
