/*
 * Exercises Grasshopper components the way the host runs them, through the Canvas helper: the text
 * converters for polylines, the layer pipeline against the live Rhino document, and a whole JSON
 * document run by the host. The document tests add layers and objects to the shared active
 * document, and the host test detaches every component it made at the end.
 */
using System.Drawing;
using DorvoTor.GrasshopperHost;
using DorvoTor.Rhinocommon.GH;
using DorvoTor.Rhinocommon.GH.Converters;
using DorvoTor.RhinoX.GH;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;

namespace DorvoTor.Tests.Components;

public class ParserComponentTests
{
    [Fact]
    public void PolylineBecomesText()
    {
        // The middle vertex has z = 3, yet the expected text holds only x and y, so the conversion
        // drops height.
        var curve = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(10, 5, 3), new Point3d(20, 0, 0) });
        Assert.Equal(new object[] { "[(0,0),(10,5),(20,0)]" }, Canvas.Create<PolylineToString_GH>().Solve(("Polyline", curve)).Output(0));
    }

    [Fact]
    public void TextBecomesPolyline()
    {
        // Reading the same text back gives a PolylineCurve; with no z in the text every point
        // comes back at z = 0.
        var curve = Assert.IsType<PolylineCurve>(Canvas.Create<StringToPolyline_GH>().Solve(("string", "[(0,0),(10,5),(20,0)]")).Output(0).Single());
        Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(10, 5, 0), new Point3d(20, 0, 0) }, Enumerable.Range(0, curve.PointCount).Select(curve.Point));
    }
}

/// <summary>
/// Tests in one xUnit collection never run in parallel with each other, which keeps these edits of
/// the active document from mixing.
/// </summary>
[Collection("Rhino document")]
public class DocumentComponentTests
{
    [Fact]
    public void PipelineGivesTheGeometryOfTheLayerAtAFullPath()
    {
        var doc = RhinoDoc.ActiveDoc;
        // Layers.Add returns an index; FindIndex turns it into the Layer so its Id can serve as
        // the parent of Walls.
        var parent = doc.Layers.FindIndex(doc.Layers.Add(new Layer { Name = "PipelineTest" }));
        var walls = doc.Layers.Add(new Layer { Name = "Walls", ParentLayerId = parent.Id });
        var wall = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(7, 0, 0) });
        doc.Objects.AddCurve(wall, new ObjectAttributes { LayerIndex = walls });
        // A second curve sits on the parent layer itself; the single expected result shows that
        // asking for the child path does not pick it up.
        doc.Objects.AddCurve(new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(0, 9, 0) }), new ObjectAttributes { LayerIndex = parent.Index });

        var pipeline = Canvas.Create<GeometryPipeline_GH>().Solve(("Layer full path", "PipelineTest::Walls"));
        var found = Assert.IsType<PolylineCurve>(pipeline.Output(0).Single());
        Assert.Equal((wall.PointAtStart, wall.PointAtEnd), (found.PointAtStart, found.PointAtEnd));

        // The same component is solved again with a path that has no layer: the output empties and
        // one warning explains why.
        pipeline.Solve(("Layer full path", "PipelineTest::Roofs"));
        Assert.Empty(pipeline.Output(0));
        Assert.Equal(new[] { "Layer with given path wasn't found in active document" }, pipeline.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
    }

    [Fact]
    public void HostRunsADocumentWhoseComponentsTakeEachOthersOutputs()
    {
        // The rhino section seeds a layer with a closed square; later components take outputs of
        // earlier ones, named by component index and output name.
        const string document = """
            { "rhino": { "HostTest::Edges": ["0,0,0 4,0,0 4,4,0 0,4,0 0,0,0"] },
              "components": [
                { "type": "GeometryPipeline_GH", "inputs": { "Layer full path": "HostTest::Edges" } },
                { "type": "Hatch_GH", "inputs": { "Curves": "@0:GeometryMainContainer from layer", "Hatches2D Pattern Index": 0,
                                                  "Rotation Radians": 0, "Scale": 1, "Color": "0,128,0" } },
                { "type": "ColorStop_GH", "inputs": { "Color": "Red", "param t": 0 } },
                { "type": "ColorStop_GH", "inputs": { "Color": "0,0,255", "param t": 1 } },
                { "type": "GradientHatch_GH", "inputs": { "Hatches2D": "@1:Hatches2D[0]", "Color stops": ["@2:Color stop", "@3:Color stop"],
                    "Pt1": "0,0,0", "Pt2": "4,4,0", "is linear": false, "Repeat": 1, "boundary thickness": 2, "boundary color": "Navy" } } ] }
            """;
        var output = new StringWriter();
        var components = Host.Run(document, output);
        try
        {
            var hatch = Assert.IsType<Hatch>(components[1].Output(0).Single());
            var preview = ((GradientHatch_GH)components[4]).Conduit.PreviewContainer.GradientHatches.Single();
            // Same, not just equal: the hatch made by component 1 reaches the gradient preview of
            // component 4 as the very object.
            Assert.Same(hatch, preview.Hatch);
            Assert.Equal(new[] { new ColorStop(Color.Red, 0), new ColorStop(Color.FromArgb(0, 0, 255), 1) }, preview.ColorStops);

            // Dropping carriage returns lets the newline-only expected text match whatever line
            // endings the report uses.
            var text = output.ToString().Replace("\r", "");
            Assert.Contains("[1] Hatch_GH\n  Hatches2D: Hatch 0,0,0 to 4,4,0\n", text);
            Assert.Contains("[3] ColorStop_GH\n  Color stop: 0,0,255 at 1\n", text);
            // Draw calls are reported as method, geometry, colour and thickness: the plain hatch
            // with its input colour and 0, the gradient boundary in Navy at thickness 2.
            Assert.Contains("  DrawHatch Hatch 0,128,0 0\n  DrawGradientHatch Hatch Navy 2\n", text);
            Assert.Contains("  HostTest::Edges\n    PolylineCurve 0,0,0 4,0,0 4,4,0 0,4,0 0,0,0\n", text);
        }
        finally { components.ForEach(c => c.RemovedFromDocument(null)); }
    }
}
