/*
 * Turns the entities of a loaded netDxf document into a flat list of point sequences, each tagged
 * with colour, line width, layer name and a closed flag. Run stores the sampling step in a
 * thread-static field. It then walks the entity collections in a fixed order (3D polylines, 2D
 * polylines, lines, splines, arcs, circles), appending to one shared list, so the output is
 * grouped by entity kind. Curved entities are sampled into vertices whose count comes from an
 * approximate length divided by that step. RunToJson serializes the same list with camelCase
 * property names.
 */
using netDxf;
using netDxf.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using DorvoTor.Geometry.Extensions;
using DorvoTor.Geometry.Preview.Materials;

namespace DorvoTor.Geometry.Exporters;

public record DxfPolyline(Primitives.Polyline3D Polyline3D, Colour Color, double Width, string LayerName, bool IsClosed);

public static class DxfFormatter
{
    /// <summary>
    /// Held per thread so concurrent Run calls with different steps do not overwrite each other. It
    /// must be set before any sampling method reads it, which Run does first.
    /// </summary>
    [ThreadStatic]
    private static double _shortestSegmentLengthForSplines;

    public static List<DxfPolyline> Run(DxfDocument? loaded, double shortestSegmentLengthForSplines = 1)
    {
        _shortestSegmentLengthForSplines = shortestSegmentLengthForSplines;

        // The null check runs after the step is stored, so the field is updated even when the call
        // then throws ArgumentException.
        if (loaded == null)
        {
            throw new ArgumentException("Dxf file is incorrect.");
        }

        var result = new List<DxfPolyline>();
        AddPolylines3D(loaded, result);
        AddPolylines2D(loaded, result);

        AddLines(loaded, result);
        AddSplines(loaded, result);
        AddArcs(loaded, result);
        AddCircles(loaded, result);

        return result;
    }

    public static string RunToJson(DxfDocument? loaded)
    {
        var parsed = Run(loaded);
        var serializerSettings = new JsonSerializerSettings() { ContractResolver = new CamelCasePropertyNamesContractResolver() };
        return JsonConvert.SerializeObject(parsed, serializerSettings);
    }

    private static void AddLines(DxfDocument loaded, List<DxfPolyline> result)
    {
        foreach (var line in loaded.Entities.Lines)
        {
            var start = line.StartPoint;
            var end = line.EndPoint;
            // Each line becomes a two-point polyline that keeps its Z coordinates.
            var polyline = new Primitives.Polyline3D(new[] { start.ToPoint3D(), end.ToPoint3D(), });
            result.Add(CreateDxfPolyline(polyline, line));
        }
    }

    private static void AddSplines(DxfDocument loaded, List<DxfPolyline> result)
    {
        foreach (var spline in loaded.Entities.Splines)
        {
            var polyline = spline.ToPolyline2D(GetVerticesCount(spline));
            // Spline tessellation yields 2D vertices, so Z is set to 0 for every point.
            var pts = polyline.Vertexes.Select(v => new Primitives.Point3D(v.Position.X, v.Position.Y, 0)).ToList();
            // Closed shapes repeat their first point at the end, so the loop can be drawn as a
            // plain point sequence.
            if (polyline.IsClosed)
            {
                pts.Add(pts[0]);
            }
            result.Add(CreateDxfPolyline(new Primitives.Polyline3D(pts), polyline));
        }
    }

    private static Primitives.Point3D ToPoint3D(this Vector3 v) => new Primitives.Point3D(v.X, v.Y, v.Z);

    private static void AddPolylines2D(DxfDocument loaded, List<DxfPolyline> result)
    {
        foreach (var polyline in loaded.Entities.Polylines2D)
        {
            var pts = polyline.Vertexes.Select(v => new Primitives.Point3D(v.Position.X, v.Position.Y, 0)).ToList();
            if (polyline.IsClosed)
            {
                pts.Add(pts[0]);
            }
            result.Add(CreateDxfPolyline(new Primitives.Polyline3D(pts), polyline));
        }
    }

    private static void AddArcs(DxfDocument loaded, List<DxfPolyline> result)
    {
        foreach (var arc in loaded.Entities.Arcs)
        {
            var polyline = arc.ToPolyline2D(GetVerticesCount(arc));
            var pts = new List<Primitives.Point3D>();
            // For a normal with non-positive Z, the sampled X coordinates are negated, mirroring
            // the points across the Y axis. Z is written as 0 either way.
            if (arc.Normal.Z > 0)
            {
                pts = polyline.Vertexes.Select(v => new Primitives.Point3D(v.Position.X, v.Position.Y, 0)).ToList();
            }
            else
            {
                pts = polyline.Vertexes.Select(v => new Primitives.Point3D(-v.Position.X, v.Position.Y, 0)).ToList();
            }
            result.Add(CreateDxfPolyline(new Primitives.Polyline3D(pts), polyline));
        }
    }

    private static void AddCircles(DxfDocument loaded, List<DxfPolyline> result)
    {
        foreach (var circle in loaded.Entities.Circles)
        {
            var polyline = circle.ToPolyline2D(GetVerticesCount(circle));
            var pts = polyline.Vertexes.Select(v => new Primitives.Point3D(v.Position.X, v.Position.Y, 0)).ToList();
            if (polyline.IsClosed)
            {
                pts.Add(pts[0]);
            }
            result.Add(CreateDxfPolyline(new Primitives.Polyline3D(pts), polyline));
        }
    }

    private static DxfPolyline CreateDxfPolyline(Primitives.Polyline3D polyline, EntityObject entityObject)
    {
        // The closed flag is read from the built point polyline, not from the DXF entity.
        return new DxfPolyline(
            polyline,
            GetColor(entityObject),
            GetLineweigth(entityObject.Lineweight),
            entityObject.Layer.Name,
            polyline.IsClosed);
    }

    private static void AddPolylines3D(DxfDocument loaded, List<DxfPolyline> result)
    {
        foreach (var polyline in loaded.Entities.Polylines3D)
        {
            // 3D polyline vertices keep their Z, unlike the other sampled kinds, which are
            // flattened to Z = 0.
            var pts = polyline.Vertexes.Select(v => new Primitives.Point3D(v.X, v.Y, v.Z)).ToList();
            if (polyline.IsClosed)
            {
                pts.Add(pts[0]);
            }
            result.Add(CreateDxfPolyline(new Primitives.Polyline3D(pts), polyline));
        }
    }

    private static Preview.Materials.StrokeMaterial GetStroke(EntityObject entity)
    {
        return new Preview.Materials.StrokeMaterial(entity.Layer.Name, GetColor(entity), GetLineweigth(entity.Lineweight));
    }

    private static Preview.Materials.Colour GetColor(EntityObject entity)
    {
        // By-layer colours resolve to the layer's colour, and alpha is always opaque.
        var color = entity.Color.IsByLayer ? entity.Layer.Color : entity.Color;
        return new Preview.Materials.Colour(color.R, color.G, color.B, 255);
    }

    /// <summary>
    /// Positive lineweights are divided by 100, e.g. 30 → 0.3. Zero becomes 0.001 so the width
    /// stays nonzero, and negative enum values fall back to 1.
    /// </summary>
    private static float GetLineweigth(Lineweight lineweight)
    {
        var value = (int)lineweight;
        if (value > 0)
        {
            return value / 100f;
        }
        if (value == 0)
        {
            return 0.001f;
        }
        return 1f;
    }

    private static int GetVerticesCount<T>(T entity)
    {
        var minPointsCount = 3;

        var entityLength = 0.0;
        if (entity is Spline)
        {
            entityLength = GetSplineLength(entity as Spline);
        }
        if (entity is Arc)
        {
            entityLength = GetArcLength(entity as Arc);
        }
        if (entity is Circle)
        {
            entityLength = GetCircleLength(entity as Circle);
        }

        // The count is truncated: a circle of radius 10 with step 1 gives 62.83 → 62 vertices.
        // Entities shorter than three steps, and any other type (length 0), get the minimum of 3.
        var pointsCount = (int)(entityLength / _shortestSegmentLengthForSplines);
        return Math.Max(minPointsCount, pointsCount);
    }

    private static double GetSplineLength(Spline? spline)
    {
        var length = 0.0;
        // Length is approximated by the control polygon flattened to XY rather than by the curve
        // itself. Closed splines add the closing edge.
        var points = spline.ControlPoints.Select(p => new Primitives.Point3D(p.X, p.Y, 0)).ToList();
        for (var i = 0; i < points.Count - 1; i++)
        {
            length += points[i].DistanceTo(points[i + 1]);
        }
        if (spline.IsClosed)
            {
            length += points.Last().DistanceTo(points.First());
        }          
        return length;
    }

    private static double GetArcLength(Arc? arc)
    {
        // Angles are in degrees, and the sweep runs from start to end wrapped into 0–360. For
        // example, start 350 and end 10 gives 20 degrees, while equal angles give 0.
        var angle = (arc.EndAngle - arc.StartAngle + 360) % 360;
        return (2 * Math.PI * arc.Radius * angle / 360);
    }

    private static double GetCircleLength(Circle? circle)
    {
        return (2 * Math.PI * circle.Radius);
    }
}
