/*
 * Tests how an extrusion becomes a mesh and is bounded, how meshes move and copy, how points
 * compare within a tolerance, and when hatches are valid. Hatch and text transforms are checked
 * too. Several tests transform a DeepCopy and then check that the source object is unchanged, so
 * copies must not share point lists with the original.
 */
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Primitives;
using Xunit;

namespace DorvoTor.Tests.Geometry;

public class ExtrusionAndMeshTests
{
    /// <summary>
    /// A 2 by 1 profile given without a closing point, raised 3 and moved 10 along X, so it
    /// occupies (10, 0, 0) to (12, 1, 3).
    /// </summary>
    private static Extrusion Block(bool capped) =>
        new(new Polyline2D([new Point2D(0, 0), new Point2D(2, 0), new Point2D(2, 1), new Point2D(0, 1)]), 3, capped,
            Matrix3D.CreateTranslation(new Vector3D(10, 0, 0)));

    [Fact]
    public void ExtrusionBecomesAMeshInItsPlace()
    {
        // The four profile corners at bottom and top make 8 vertices. Each of the 4 sides takes
        // two triangles, 6 indices, and each cap adds 6 more. Without caps only the 24 side
        // indices remain.
        var mesh = Block(true).ToMesh();
        Assert.Equal(8, mesh.Vertices.Count);
        Assert.Equal(4 * 6 + 2 * 6, mesh.Indices.Count);
        var box = mesh.GetBoundingBox();
        Assert.Equal((10, 0, 0), Rounded.Of(box.Min));
        Assert.Equal((12, 1, 3), Rounded.Of(box.Max));

        Assert.Equal(4 * 6, Block(false).ToMesh().Indices.Count);
    }

    [Fact]
    public void ExtrusionTransformsComposeAndBoundTheBlock()
    {
        var ext = Block(true);
        var box = ext.GetBoundingBox();
        Assert.Equal((10, 0, 0), Rounded.Of(box.Min));
        Assert.Equal((12, 1, 3), Rounded.Of(box.Max));

        var copy = ext.DeepCopy();
        // Transforming the copy moves its start to Z 5, while the source still starts at Z 0.
        copy.Transform(Matrix3D.CreateTranslation(new Vector3D(0, 0, 5)));
        Assert.Equal((10, 0, 5), Rounded.Of(copy.GetPolyline3D().Points[0]));
        Assert.Equal((10, 0, 0), Rounded.Of(ext.GetPolyline3D().Points[0]));

        // A quarter turn about X sends the height from Z to minus Y and the profile's Y to Z. The
        // box therefore spans Y from -3 to 0 and Z from 0 to 1.
        var tilted = Block(true).Transform(Matrix3D.CreateRotationX(Math.PI / 2)).GetBoundingBox();
        Assert.Equal((10, -3, 0), Rounded.Of(tilted.Min));
        Assert.Equal((12, 0, 1), Rounded.Of(tilted.Max));
    }

    [Fact]
    public void MeshMovesItsVerticesAndCopiesApart()
    {
        var cube = Mesh.CreateCube(2);
        Assert.Equal((-1, -1, -1), Rounded.Of(cube.GetBoundingBox().Min));

        // A cube of size 2 moved 1 along X reaches 2 on X. The source cube's bounds stay at 1.
        var moved = cube.DeepCopy().Transform(Matrix3D.CreateTranslation(new Vector3D(1, 0, 0)));
        Assert.Equal((2, 1, 1), Rounded.Of(moved.GetBoundingBox().Max));
        Assert.Equal((1, 1, 1), Rounded.Of(cube.GetBoundingBox().Max));

        // Two indices cannot form a triangle, so validation fails. Bounding a mesh with no
        // vertices throws.
        Assert.False(Mesh.ValidateIndices([0, 1]));
        Assert.Throws<ArgumentException>(() => new Mesh([], []).GetBoundingBox());
    }
}

public class PointEqualityTests
{
    [Fact]
    public void PointsWithinTheToleranceAreOneKey()
    {
        // Points 0.0005 apart are equal and hash alike, so the set keeps one. The 3D case also
        // goes through object.Equals.
        Assert.Single(new HashSet<Point2D> { new(1, 1), new(1.0005, 1) });

        var a = new Point3D(1, 1, 1);
        var b = new Point3D(1.0005, 1, 1);
        Assert.True(((object)a).Equals(b));
        Assert.Single(new HashSet<Point3D> { a, b });
    }
}

public class Hatch2DTests
{
    private static Polyline2D Outer() => new Rectangle2D(0, 0, 10, 10).ToPolyline2D();
    private static Polyline2D Hole() => new Rectangle2D(2, 2, 4, 4).ToPolyline2D();
    private static Polyline2D Open() => new([new Point2D(0, 0), new Point2D(1, 0), new Point2D(1, 1)]);

    [Fact]
    public void HatchNeedsClosedLoops()
    {
        // A hatch is valid only when its outer loop and its holes are closed. An open outer loop
        // or an open hole fails.
        Assert.True(new Hatch2D(Outer(), Hole()).IsValid());
        Assert.True(new Hatch2D(Outer(), Hole()).IsHollow());
        Assert.False(new Hatch2D(Open()).IsValid());
        Assert.False(new Hatch2D(Outer(), Open()).IsValid());
    }

    [Fact]
    public void TransformMovesOuterAndHolesOnce()
    {
        var hatch = new Hatch2D(Outer(), Hole());
        // Transforming a copy leaves the source at its original coordinates.
        hatch.DeepCopy().Transform(Matrix3D.CreateTranslation(new Vector2D(-7, 0)));
        Assert.Equal((0, 0), Rounded.Of(hatch.Outer.Start));
        Assert.Equal((2, 2), Rounded.Of(hatch.Inner.First().Start));

        // After a move of 10 the hole starts at (12, 2), so it was shifted once, like the outer
        // loop.
        hatch.Transform(Matrix3D.CreateTranslation(new Vector2D(10, 0)));
        Assert.Equal((10, 0), Rounded.Of(hatch.Outer.Start));
        Assert.Equal((12, 2), Rounded.Of(hatch.Inner.First().Start));
        Assert.Equal((12, 2), Rounded.Of(hatch.Inner.First().Start));

        var copy = hatch.DeepCopy();
        // The hole of a copy can be moved by itself through Inner, from (12, 2) to (13, 2).
        copy.Inner.First().Transform(Matrix3D.CreateTranslation(new Vector2D(1, 0)));
        Assert.Equal((13, 2), Rounded.Of(copy.Inner.First().Start));
    }
}

public class Text3DTests
{
    [Fact]
    public void TextMovesWithItsPlane()
    {
        var text = new Text3D("A", Plane3D.GetXYFrom(new Point3D(1, 1, 0)), 2.5f);
        // A quarter turn about Z carries the origin (1, 1, 0) to (-1, 1, 0), and the source text
        // stays in place.
        var turned = text.DeepCopy().Transform(Matrix3D.CreateRotationZ(Math.PI / 2));
        Assert.Equal((-1, 1, 0), Rounded.Of(turned.Plane.Origin));
        Assert.Equal((1, 1, 0), Rounded.Of(text.Plane.Origin));
    }
}
