/*
 * Checks the export layer over previews: exports copy material names into their own attributes, a
 * geometry table filters by material name down through nested instances, deep copies stay apart,
 * and Unpack places a transformed copy of each item per instance. Material and layer tables are
 * checked for duplicate names, merging, copying and index assignment.
 */
using DorvoTor.Geometry.Document.Collections;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Preview;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;
using Xunit;

namespace DorvoTor.Tests.Geometry;

public class GeometriesExportTests
{
    private static readonly PointMaterial Dot = new("dot", 1, Colour.FromRGB(0, 0, 0), PointStyle.Square, 0);
    private static readonly StrokeMaterial Wall = new("wall", Colour.FromRGB(1, 2, 3), 1);
    private static readonly FillMaterial Floor = new("floor", Colour.FromRGB(9, 9, 9), 0);
    private static readonly TextMaterial Label = new("label", Colour.FromRGB(0, 0, 0), "Arial", 0);

    private static Hatch2D Square() => new(new Rectangle2D(0, 0, 10, 10).ToPolyline2D());
    private static Matrix3D Move(double x, double y, double z = 0) => Matrix3D.CreateTranslation(new Vector3D(x, y, z));

    /// <summary>
    /// One point, line, hatch and text, each on a different material, so filtering shows which
    /// kinds survive.
    /// </summary>
    private static Geometries_Export Sample()
    {
        var geo = new Geometries_Export();
        geo.Points3D.Add(new Point3DExport(new Point3DPreview(Point3D.Origin, Dot)));
        geo.Polylines2D.Add(new Polyline2DExport(new Polyline2DPreview(new Line2D(new Point2D(0, 0), new Point2D(1, 0)), Wall)));
        geo.Hatches2D.Add(new Hatch2DExport(new Hatch2DPreview(Square(), Floor)));
        geo.Texts.Add(new TextExport(new Text3DPreview(new Text3D("A", Plane3D.WorldXY, 1), Label, [])));
        return geo;
    }

    [Fact]
    public void ExportsAreTaggedWithTheirMaterialsAndFilteredByThem()
    {
        Assert.True(new Geometries_Export().IsEmpty());
        var geo = Sample();
        Assert.False(geo.IsEmpty());

        var table = new GeometryTable { Geometry = geo };
        // The table's nested instance holds another Sample, so the filter can be seen to reach
        // instanced geometry too.
        table.InstancedGeometries.Add(new InstancedGeometries_Export(new Geometries_Export(), [Matrix3D.Identity], [new InstancedGeometries_Export(Sample(), [Matrix3D.Identity])]));
        // Only wall and label are kept: the dot point and floor hatch are dropped, the line and
        // text stay.
        table.FilterGeometriesByID(["wall", "label"]);
        Assert.Empty(geo.Points3D);
        Assert.Empty(geo.Hatches2D);
        Assert.Single(geo.Polylines2D);
        Assert.Single(geo.Texts);
        var nested = table.InstancedGeometries[0].NestedInstances[0].Geometry;
        Assert.Empty(nested.Points3D);
    }

    [Fact]
    public void ExportingLeavesThePreviewAttributesAlone()
    {
        var point = new Point3DPreview(Point3D.Origin, Dot, new() { ["Owner"] = "me" });
        var line = new Polyline2DPreview(new Rectangle2D(0, 0, 1, 1).ToPolyline2D(), Wall);
        var hatch = new Hatch2DPreview(Square(), Floor);
        var text = new Text3DPreview(new Text3D("A", Plane3D.WorldXY, 1), Label, []);
        var plane = new PlanePreview(Plane3D.WorldXY, "base");

        // Done twice, so that an export writing into the preview's attributes would show on the
        // second round.
        for (int i = 0; i < 2; i++)
        {
            var export = new Point3DExport(point);
            Assert.Equal("me", export.Atts["Owner"]);
            Assert.Equal("dot", export.Atts["PointMat"]);
            Assert.Equal("wall", new Polyline2DExport(line).Atts["LineMat"]);
            Assert.Equal("floor", new Hatch2DExport(hatch).Atts["FillMat"]);
            Assert.Equal("label", new TextExport(text).Atts["TextMat"]);
            Assert.Equal("base", new PlaneExport(plane.Plane, plane.Name, plane).Atts["Name"]);
        }

        // After both rounds the previews keep only what they started with; the material keys lived
        // only on the exports.
        Assert.Equal(["Owner"], point.Atts.Keys);
        Assert.Empty(line.Atts);
        Assert.Empty(hatch.Atts);
        Assert.Empty(text.Atts);
        Assert.Empty(plane.Atts);
    }

    [Fact]
    public void CopiedPreviewsKeepTheirAttributesApart()
    {
        var plane = new PlanePreview(Plane3D.WorldXY, "base", new() { ["Owner"] = "me" });
        var line = new Polyline2DPreview(Square().Outer, Wall, new() { ["Owner"] = "me" });
        var mesh = new MeshPreview(Mesh.CreateCube(1), Floor) { Atts = { ["Owner"] = "me" } };

        // The copy's attribute change leaves the original's value alone; line and mesh copies
        // carry the attribute over.
        plane.DeepCopy().Atts["Owner"] = "copy";
        Assert.Equal("me", plane.Atts["Owner"]);
        Assert.Equal("me", line.DeepCopy().Atts["Owner"]);
        Assert.Equal("me", mesh.DeepCopy().Atts["Owner"]);
    }

    [Fact]
    public void CopiedExportsMoveAndChangeApart()
    {
        var point = new Point3DExport(new Point3DPreview(Point3D.Origin, Dot));
        point.DeepCopy().SetAttribute("Owner", "copy");
        Assert.False(point.Atts.ContainsKey("Owner"));

        var export = new Hatch2DExport(new Hatch2DPreview(Square(), Floor));
        var copy = export.DeepCopy();
        // Moving the copy's hatch by 10 leaves the original's start at the origin.
        copy.H2.Transform(Move(10, 0));
        Assert.Equal((10, 0), Rounded.Of(copy.H2.Outer.Start));
        Assert.Equal((0, 0), Rounded.Of(export.H2.Outer.Start));
    }

    [Fact]
    public void UnpackPlacesACopyPerInstanceAndNestedInstance()
    {
        var geo = Sample();
        var nested = new Geometries_Export();
        nested.Points3D.Add(new Point3DExport(new Point3DPreview(new Point3D(0, 0, 1), Dot)));
        // Two instances at x = 10 and x = 20; the nested instance adds y = 5 to a point that sits
        // at z = 1.
        var instanced = new InstancedGeometries_Export(geo, [Move(10, 0), Move(20, 0)],
            [new InstancedGeometries_Export(nested, [Move(0, 5)])]);

        var unpacked = instanced.Unpack();
        // Parent items come first, one per instance, then nested ones with both moves applied:
        // (0,0,1) moved by (0,5) and (10,0) gives (10,5,1).
        Assert.Equal([(10, 0, 0), (20, 0, 0), (10, 5, 1), (20, 5, 1)], unpacked.Points3D.Select(p => Rounded.Of(p.Pt3)));
        Assert.Equal([(10, 0), (20, 0)], unpacked.Hatches2D.Select(h => Rounded.Of(h.H2.Outer.Start)));
        Assert.Equal([(10, 0), (20, 0)], unpacked.Polylines2D.Select(p => Rounded.Of(p.Pl2.Start)));
        Assert.Equal([(10, 0, 0), (20, 0, 0)], unpacked.Texts.Select(t => Rounded.Of(t.Text3D.Plane.Origin)));
        // Unpack works on copies, so the source geometry stays at the origin.
        Assert.Equal((0, 0), Rounded.Of(geo.Hatches2D[0].H2.Outer.Start));
        Assert.Equal((0, 0), Rounded.Of(geo.Polylines2D[0].Pl2.Start));
        Assert.Equal((0, 0, 0), Rounded.Of(geo.Points3D[0].Pt3));
    }
}

public class MaterialTableTests
{
    private static PointMaterial Dot(float radius) => new("dot", radius, Colour.FromRGB(0, 0, 0), PointStyle.Simple, 0);

    [Fact]
    public void KeepsTheFirstMaterialOfEachName()
    {
        var table = new MaterialTable();
        // Add reports true for a new name and false for a taken one, keeping the first: the radius
        // stays 1.
        Assert.True(table.Add(Dot(1)));
        Assert.False(table.Add(Dot(2)));
        Assert.Equal(1, table.PointMaterials["dot"].PointRadius);

        var other = new MaterialTable();
        other.Add(Dot(3));
        other.Add(new StrokeMaterial("wall", Colour.FromRGB(1, 2, 3), 1));
        other.Add(new FillMaterial("floor", Colour.FromRGB(9, 9, 9), 0));
        other.Add(new TextMaterial("label", Colour.FromRGB(0, 0, 0), "Arial", 0));
        // Merging skips the dot that is already there and brings in the stroke, fill and text
        // materials.
        Assert.Equal(1, table.Add(other));
        Assert.Equal(["wall"], table.StrokeMaterials.Keys);
        Assert.Equal(["floor"], table.FillMaterials.Keys);
        Assert.Equal(["label"], table.TextMaterials.Keys);

        // The deep copy has its own dictionaries and materials, so editing or removing in it
        // leaves the table unchanged.
        var copy = table.DeepCopy();
        copy.FillMaterials["floor"].FillColor = Colour.FromRGB(255, 0, 0);
        copy.StrokeMaterials.Remove("wall");
        Assert.Equal(9, table.FillMaterials["floor"].FillColor.R);
        Assert.True(table.StrokeMaterials.ContainsKey("wall"));
    }
}

public class LayersTableTests
{
    [Fact]
    public void LayersGetFreshIndicesAndAreFoundByNameOrIndex()
    {
        var layers = new LayersTable();
        // Indices are handed out from 0 in order of adding.
        var walls = layers.AddLayer("Walls");
        var doors = layers.AddLayer("Doors");
        Assert.Equal((0, 1), (walls.LayerIndex, doors.LayerIndex));
        // Name lookup ignores case.
        Assert.Same(walls, layers.FindLayerByName("WALLS"));
        Assert.Same(doors, layers.FindLayerByIndex(1));
        Assert.Null(layers.FindLayerByName("Roof"));

        Assert.True(layers.RemoveLayer(0));
        Assert.Null(layers.FindLayerByIndex(0));
        // Removing layer 0 does not free its index for reuse; the next layer gets 2.
        Assert.Equal(2, layers.AddLayer("Roof").LayerIndex);
    }
}
