using System.Drawing;
using DorvoTor.Rhinocommon.GH.Preview;
using DorvoTor.RhinoX.GH;
using DorvoTor.RhinoX.Preview.Containers;
using DorvoTor.RhinoX.Preview.PreviewTypes;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Xunit;

namespace DorvoTor.Tests.Components;

/// <summary>
/// Tests in this collection run one at a time. They all share RhinoDoc.ActiveDoc, its layers and
/// its active view, and they count what Canvas.Redraw reports.
/// </summary>
[Collection("Rhino document")]
public class PreviewComponentTests : IDisposable
{
    /// <summary>
    /// Every component made through Make is kept here so Dispose can detach it after the test. The
    /// Redraw counts below assume that only this test's components are live.
    /// </summary>
    readonly List<GH_Component> _made = new();

    T Make<T>() where T : GH_Component, new()
    {
        var component = Canvas.Create<T>();
        _made.Add(component);
        return component;
    }

    public void Dispose() => _made.ForEach(c => c.RemovedFromDocument(null));

    /// <summary>
    /// The square is closed: five points, with the last one repeating the first.
    /// </summary>
    static PolylineCurve Square(double x, double y, double size) => new(new[]
        { new Point3d(x, y, 0), new Point3d(x + size, y, 0), new Point3d(x + size, y + size, 0), new Point3d(x, y + size, 0), new Point3d(x, y, 0) });

    [Fact]
    public void ColorStopPairsAColourWithAParameter()
    {
        var stop = Assert.IsType<ColorStop>(Make<ColorStop_GH>().Solve(("Color", Color.Red), ("param t", 0.25)).Output(0).Single());
        Assert.Equal((Color.Red, 0.25), (stop.Color, stop.Position));
    }

    [Fact]
    public void HatchesGroupOuterLoopsWithTheirHolesAndArePreviewed()
    {
        // The 4 x 4 square at (3, 3) lies inside the 10 x 10 one and becomes its hole. The square
        // at (20, 0) stands alone. So the result is two hatches whose boxes are 0..10 and 20..24.
        var hatch = Make<Hatch_GH>().Solve(("Curves", new object[] { Square(0, 0, 10), Square(3, 3, 4), Square(20, 0, 4) }),
            ("Hatches2D Pattern Index", 0), ("Rotation Radians", 0.0), ("Scale", 1.0));

        var hatches = hatch.Output(0).Cast<Hatch>().ToList();
        Assert.Equal(new[] { new BoundingBox(0, 0, 0, 10, 10, 0), new BoundingBox(20, 0, 0, 24, 4, 0) }.Select(b => b.ToString()),
            hatches.Select(h => h.GetBoundingBox(true).ToString()));
        // One DrawHatch is expected per hatch, so the hole must not be drawn as a third hatch.
        Assert.Equal(new[] { ("DrawHatch", "Hatch", Color.Purple, 0.0), ("DrawHatch", "Hatch", Color.Purple, 0.0) }, Canvas.Redraw());
    }

    [Fact]
    public void GradientHatchIsDrawnThroughItsColourStops()
    {
        var hatch = Hatch.Create(Square(0, 0, 5), 0, 0, 1, 0.001)[0];
        var stops = new[] { new ColorStop(Color.Red, 0), new ColorStop(Color.Blue, 1) };
        var gradient = Make<GradientHatch_GH>().Solve(("Hatches2D", hatch), ("Color stops", stops.Cast<object>().ToArray()),
            ("Pt1", new Point3d(0, 0, 0)), ("Pt2", new Point3d(5, 5, 0)), ("is linear", true), ("Repeat", 2.0),
            ("boundary thickness", 3.0), ("boundary color", Color.Black));

        var preview = gradient.Conduit.PreviewContainer.GradientHatches.Single();
        Assert.Same(hatch, preview.Hatch);
        Assert.Equal(stops, preview.ColorStops);
        // Repeat goes in as the double 2.0 and is read back as the float 2f.
        Assert.Equal((new Point3d(5, 5, 0), true, 2f), (preview.Point2, preview.IsLinear, preview.Repeat));
        // The boundary thickness 3 and colour black are what get drawn, not a colour taken from
        // the stops.
        Assert.Equal(new[] { ("DrawGradientHatch", "Hatch", Color.Black, 3.0) }, Canvas.Redraw());
    }

    [Fact]
    public void CurveIsPreviewedInItsColourAndWidthUnlessPreviewIsOff()
    {
        var preview = Make<CurvePreview_GH>().Solve(("Curve", Square(0, 0, 1)), ("Color", Color.Orange), ("Width", 3));
        Assert.Equal(new[] { ("DrawCurve", "PolylineCurve", Color.Orange, 3.0) }, Canvas.Redraw());

        // Turning PreviewOn off must leave nothing to draw.
        preview.Solve(("PreviewOn", false));
        Assert.Empty(Canvas.Redraw());
    }

    // No component makes the table the conduit takes, so it is built here: two previews and one instanced twice.
    static PreviewGeometryTable_RH Table()
    {
        var preview = new PreviewContainer_RH();
        preview.Curves.Add(new CurvePreview_RH(Square(0, 0, 1), Color.Red, 1, "ConduitTest.a"));
        preview.Curves.Add(new CurvePreview_RH(Square(0, 0, 2), Color.Blue, 2, "ConduitTest.b"));
        var instanced = new PreviewContainer_RH();
        instanced.Curves.Add(new CurvePreview_RH(Square(0, 0, 1), Color.Green, 1, "ConduitTest.c"));
        var moves = new[] { Transform.Translation(new Vector3d(100, 0, 0)), Transform.Translation(new Vector3d(200, 0, 0)) };
        return new PreviewGeometryTable_RH(preview, new() { new InstancedPreviewContainer_RH(instanced, moves) });
    }

    [Fact]
    public void ConduitShowsTheTableHidesAndShowsByNameAndBakes()
    {
        var conduit = Make<Conduit_GH>().Solve(("GeometryMainContainer", Table()), ("Hide Elements Names", new object[] { "ConduitTest.b" }));
        Assert.Equal(new object[] { "ConduitTest.a", "ConduitTest.b", "ConduitTest.c" }, conduit.Output(0));
        // b is hidden, so a is drawn once in red. c is drawn twice in green, once per translation
        // in its instanced container.
        Assert.Equal(new[] { (Color.Red, 1.0), (Color.Green, 1.0), (Color.Green, 1.0) }, Canvas.Redraw().Select(d => (d.Color, d.Thickness)));

        // The conduit is given a fresh table each time. Once nothing is hidden, the show list
        // limits drawing to b alone: blue at width 2.
        conduit.Solve(("GeometryMainContainer", Table()), ("Hide Elements Names", new object[0]), ("Show Elements Names", new object[] { "ConduitTest.b" }));
        Assert.Equal(new[] { (Color.Blue, 2.0) }, Canvas.Redraw().Select(d => (d.Color, d.Thickness)));

        Make<Conduit_GH>().Solve(("GeometryMainContainer", Table()), ("Hide Elements Names", new object[] { "ConduitTest.b" }), ("Bake", true));
        var doc = RhinoDoc.ActiveDoc;
        // Baked objects land on layers named after their preview names. For each layer this
        // collects the min X of every object on it. c shows up at 100 and 200 because the unit
        // square at the origin is translated by each move.
        var baked = doc.Layers.Where(l => l.Name.StartsWith("ConduitTest."))
            .ToDictionary(l => l.Name, l => doc.Objects.Where(o => o.Attributes.LayerIndex == l.Index).Select(o => o.Geometry.GetBoundingBox(true).Min.X).ToList());
        Assert.Equal(new[] { 0.0 }, baked["ConduitTest.a"]);
        Assert.False(baked.ContainsKey("ConduitTest.b"));
        Assert.Equal(new[] { 100.0, 200.0 }, baked["ConduitTest.c"]);
    }

    [Fact]
    public void ConduitsFedTheSameTableFilterItApart()
    {
        // Both conduits get this one table instance. A single draw means the hide list of the
        // first conduit did not remove h.p from what the second conduit draws.
        var table = new PreviewGeometryTable_RH();
        table.Preview.Points.Add(new PointPreview_RH(Point3d.Origin, Color.Red, "h.p"));
        Make<Conduit_GH>().Solve(("GeometryMainContainer", table), ("Hide Elements Names", new object[] { "h.p" }));
        Make<Conduit_GH>().Solve(("GeometryMainContainer", table));
        Assert.Single(Canvas.Redraw());
    }

    [Fact]
    public void ZoomsTheActiveViewToTheGeometryWhenTriggered()
    {
        var viewport = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport;
        Make<ZoomToObject_GH>().Solve(("GeometryMainContainer", Square(2, 3, 6)), ("Trigger", true));
        // The zoom box equals the square's bounding box: 2..8 by 3..9.
        Assert.Equal(new BoundingBox(2, 3, 0, 8, 9, 0).ToString(), viewport.ZoomBox.ToString());

        // With Trigger false the view must keep the earlier zoom box, not the box at (50, 50).
        Make<ZoomToObject_GH>().Solve(("GeometryMainContainer", Square(50, 50, 1)), ("Trigger", false));
        Assert.Equal(new BoundingBox(2, 3, 0, 8, 9, 0).ToString(), viewport.ZoomBox.ToString());
    }
}
