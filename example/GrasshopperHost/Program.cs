// Plays Grasshopper's part: creates the plug-in's components a JSON document names, feeds and solves them in order,
// redraws the Rhino views and prints the outputs, runtime messages, draw calls, zoom box, layers and objects.
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace DorvoTor.GrasshopperHost;

public static class Host
{
    /// <summary>
    /// Exits with 1 and a usage line unless given exactly one path; otherwise it runs that document
    /// against standard output and returns 0.
    /// </summary>
    public static int Main(string[] args)
    {
        if (args.Length != 1) { Console.Error.WriteLine("usage: GrasshopperHost DOCUMENT.json"); return 1; }
        // With the invariant culture, every interpolated double below, in points, boxes and
        // thicknesses, prints with a dot whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Run(File.ReadAllText(args[0]), Console.Out);
        return 0;
    }

    /// <summary>Runs a document and writes what came of it; returns the components in document order.</summary>
    public static List<GH_Component> Run(string json, TextWriter output)
    {
        // The steps run in a fixed order. Document curves come first, then each component is
        // solved in turn, so "@k:" references can see only earlier ones. Then one redraw lets
        // conduits enabled while solving record their draw calls, and the report comes last.
        using var document = JsonDocument.Parse(json);
        var root = document.RootElement;
        var doc = RhinoDoc.ActiveDoc;
        // "rhino" maps layer paths to polyline strings; for example {"A::B": ["0,0,0 1,0,0"]} adds
        // one two-point curve on layer B under A.
        if (root.TryGetProperty("rhino", out var rhino))
            foreach (var layer in rhino.EnumerateObject())
            {
                var index = LayerIndex(doc, layer.Name);
                foreach (var curve in layer.Value.EnumerateArray())
                    doc.Objects.AddCurve(Polyline(curve.GetString()), new ObjectAttributes { LayerIndex = index });
            }

        // Single below throws when a type name matches no concrete component class of the plug-in,
        // or more than one.
        var plugin = Assembly.Load("DorvoTor.RhinoX.GH").GetTypes().Where(t => t.IsSubclassOf(typeof(GH_Component)) && !t.IsAbstract).ToList();
        var components = new List<GH_Component>();
        foreach (var entry in root.GetProperty("components").EnumerateArray())
        {
            var name = entry.GetProperty("type").GetString();
            var component = (GH_Component)Activator.CreateInstance(plugin.Single(t => t.Name == name));
            component.CreateAttributes();
            if (entry.TryGetProperty("inputs", out var inputs))
                foreach (var input in inputs.EnumerateObject())
                {
                    // Each input key must name exactly one input parameter; Single throws
                    // otherwise.
                    var param = component.Params.Input.Single(p => p.Name == input.Name);
                    var i = 0;
                    // Every item of one input lands on branch {0}, with indices 0, 1, 2 in the
                    // order Items yields them.
                    foreach (var item in Items(input.Value, param, components)) param.AddVolatileData(new GH_Path(0), i++, item);
                }
            // Solving right away fills the outputs that later entries reference.
            component.ComputeData();
            components.Add(component);
        }

        doc.Views.Redraw();
        for (var k = 0; k < components.Count; k++)
        {
            var component = components[k];
            output.WriteLine($"[{k}] {component.GetType().Name}");
            foreach (var param in component.Params.Output)
                output.WriteLine($"  {param.Name}: {string.Join("; ", param.VolatileData.AllData(false).Select(Show))}");
            // Each input parameter's messages come before the component's own, and warnings come
            // before errors. A parameter's line carries its name in parentheses, as in "Warning
            // (Curve): ...".
            foreach (var source in component.Params.Input.Cast<IGH_ActiveObject>().Append(component))
                foreach (var level in new[] { GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Error })
                    foreach (var message in source.RuntimeMessages(level))
                        output.WriteLine($"  {level}{(source == component ? "" : $" ({source.Name})")}: {message}");
        }
        var view = doc.Views.ActiveView;
        output.WriteLine($"Draw calls ({view.ActiveViewport.Name} view):");
        foreach (var call in view.DisplayPipeline.DrawCalls)
            output.WriteLine($"  {call.Method} {call.Geometry} {Show(call.Color)} {call.Thickness}");
        var zoom = view.ActiveViewport.ZoomBox;
        output.WriteLine($"Zoom box: {(zoom.IsValid ? zoom : "none")}");
        output.WriteLine("Layers and objects:");
        foreach (var layer in doc.Layers)
        {
            output.WriteLine($"  {layer.FullPath}");
            // Objects are grouped by matching their LayerIndex against each layer's index, so an
            // object whose index has no layer is never printed.
            foreach (var o in doc.Objects.Where(o => o.Attributes.LayerIndex == layer.Index)) output.WriteLine($"    {Show(o.Geometry)}");
        }
        return components;
    }

    // Finds or adds each layer of a "Parent::Child" path; returns the last one's index.
    static int LayerIndex(RhinoDoc doc, string path)
    {
        // Guid.Empty as parent means top level. For "A::B" the loop finds or adds A there, then B
        // under A's Id, and returns B's index.
        var parent = Guid.Empty;
        var index = -1;
        foreach (var name in path.Split("::"))
        {
            index = doc.Layers.Find(parent, name, -1);
            if (index < 0) index = doc.Layers.Add(new Layer { Name = name, ParentLayerId = parent });
            parent = doc.Layers.FindIndex(index).Id;
        }
        return index;
    }

    static IEnumerable<object> Items(JsonElement value, IGH_Param param, List<GH_Component> done)
    {
        if (value.ValueKind == JsonValueKind.Array) return value.EnumerateArray().SelectMany(v => Items(v, param, done));
        // k must be below the number of components solved so far, or the list index throws. The
        // lazy name group leaves a trailing [i] to group 3.
        if (value.ValueKind == JsonValueKind.String && Regex.Match(value.GetString(), @"^@(\d+):(.+?)(?:\[(\d+)\])?$") is { Success: true } m)
        {
            var data = done[int.Parse(m.Groups[1].Value)].Params.Output.Single(p => p.Name == m.Groups[2].Value).VolatileData.AllData(false);
            return m.Groups[3].Success ? new[] { data.ElementAt(int.Parse(m.Groups[3].Value)) } : data;
        }
        // A whole number becomes an int and any other number a double, so 2 gives int 2 and 2.5
        // gives double 2.5. Other strings are parsed by the parameter's kind, and JSON null stays
        // a null item.
        object item = value.ValueKind switch
        {
            JsonValueKind.Number => value.TryGetInt32(out var i) ? i : (object)value.GetDouble(),
            JsonValueKind.True or JsonValueKind.False => value.GetBoolean(),
            JsonValueKind.Null => null,
            _ => param switch
            {
                Param_Point => Point(value.GetString()),
                Param_Curve or Param_Geometry => Polyline(value.GetString()),
                Param_Colour => Colour(value.GetString()),
                _ => value.GetString(),
            },
        };
        return new[] { item };
    }

    static double[] Numbers(string text) => text.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();

    static Point3d Point(string text)
    {
        // Needs at least three numbers, as in "1,2,3"; fewer throw and extra ones are ignored.
        var c = Numbers(text);
        return new Point3d(c[0], c[1], c[2]);
    }

    /// <summary>
    /// Takes space-separated points: "0,0,0 1,0,0 1,1,0" gives a curve with three vertices, and
    /// repeated spaces are skipped.
    /// </summary>
    static Curve Polyline(string text) => new PolylineCurve(text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Point));

    static Color Colour(string text)
    {
        // Text without a comma is a colour name such as "Red". Otherwise "255,128,0" gives red,
        // green and blue, truncated to int, with full alpha, and a part outside 0 to 255 throws.
        if (!text.Contains(',')) return Color.FromName(text);
        var c = Numbers(text);
        return Color.FromArgb((int)c[0], (int)c[1], (int)c[2]);
    }

    /// <summary>
    /// Goo is unwrapped to its plain value and shown again. Named colours print by name and others
    /// as r,g,b, a polyline curve lists its vertices, and other geometry shows its type and
    /// bounding box.
    /// </summary>
    static string Show(object value) => value switch
    {
        null => "null",
        IGH_Goo goo => Show(goo.ScriptVariable()),
        Color c => c.IsNamedColor ? c.Name : $"{c.R},{c.G},{c.B}",
        ColorStop s => $"{Show(s.Color)} at {s.Position}",
        PolylineCurve p => $"PolylineCurve {string.Join(" ", Enumerable.Range(0, p.PointCount).Select(p.Point))}",
        GeometryBase g => $"{g.GetType().Name} {g.GetBoundingBox(true)}",
        _ => value.ToString(),
    };
}
