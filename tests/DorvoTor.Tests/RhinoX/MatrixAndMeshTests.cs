/*
 * Checks mesh export to base64 text, GLB import, interval subtraction, centred rectangles and
 * point-matrix helpers with xUnit. The mesh export is decoded to space-separated tokens and
 * searched for vertices and the colour. The GLB test builds a small SharpGLTF model in memory with
 * a translated parent node and a rotated child. Point matrices mark empty cells with
 * Point3d.Unset, and the L-shaped sample lets counts, neighbours and areas be worked out by hand.
 */
using System.Drawing;
using System.Numerics;
using System.Text;
using DorvoTor.Collections;
using DorvoTor.Geometry.Algorithms.MaxiumRectangleFinder;
using DorvoTor.RhinoX.Algorithms;
using DorvoTor.RhinoX.Extensions;
using DorvoTor.RhinoX.Preview.Compressors;
using DorvoTor.RhinoX.Preview.Converters.Glb;
using Rhino.Geometry;
using SharpGLTF.Schema2;
using Xunit;
using static DorvoTor.Tests.RhinoX.Samples;
using Plane = Rhino.Geometry.Plane;

namespace DorvoTor.Tests.RhinoX;

public class MeshConverterTests
{
    static string[] Decoded(string base64) => Encoding.UTF8.GetString(Convert.FromBase64String(base64)).Split(' ');

    [Fact]
    public void CompressesColouredMeshToDracoWithAndWithoutMappingYToZ()
    {
        var mesh = SquareMesh();
        // Purple is 0x800080, which with full alpha becomes the final token 800080FF.
        mesh.VertexColors.CreateMonotoneMesh(Color.Purple);

        var plain = Decoded(mesh.CompressToDraco(false));
        Assert.Contains("10,10,0", plain);
        Assert.Equal("800080FF", plain.Last());

        var mapped = Decoded(mesh.CompressToDraco(true));
        // Tokens after the first, up to "faces", are vertices. Rounding absorbs float error, and
        // the Y-to-Z map turns (10,10,0) into (10,0,-10).
        var vertices = mapped.Skip(1).TakeWhile(t => t != "faces").Select(t => t.Split(',').Select(c => Math.Round(double.Parse(c), 9)).ToArray());
        Assert.Contains(new[] { 10.0, 0, -10 }, vertices);
        Assert.Equal("800080FF", mapped.Last());
    }

    [Fact]
    public void ImportsGlbNodesAtTheirPlaces()
    {
        var model = ModelRoot.CreateModel();
        // Four positions but only three indices: the unused (9,9,9) must not reach the imported
        // mesh, which has 3 vertices.
        var positions = new[] { 0f, 0, 0, 1, 0, 0, 0, 1, 0, 9, 9, 9 }.SelectMany(BitConverter.GetBytes).ToArray();
        var vertices = model.CreateAccessor();
        vertices.SetVertexData(model.UseBufferView(positions), 0, 4, new SharpGLTF.Memory.AttributeFormat(DimensionType.VEC3));
        var indices = model.CreateAccessor();
        indices.SetIndexData(model.UseBufferView(new ushort[] { 0, 1, 2 }.SelectMany(BitConverter.GetBytes).ToArray()), 0, 3, IndexEncodingType.UNSIGNED_SHORT);
        var triangle = model.CreateMesh();
        var primitive = triangle.CreatePrimitive();
        primitive.SetVertexAccessor("POSITION", vertices);
        primitive.SetIndexAccessor(indices);

        var moved = model.UseScene(0).CreateNode();
        moved.Mesh = triangle;
        moved.LocalMatrix = Matrix4x4.CreateTranslation(10, 0, 0);
        // The child inherits the parent's 10-unit shift after its own 90° turn about z.
        var child = moved.CreateNode();
        child.Mesh = triangle;
        child.LocalMatrix = Matrix4x4.CreateRotationZ(MathF.PI / 2);

        var meshes = GlbImporter.ImportGlbModel(Convert.ToBase64String(model.WriteGLB().ToArray()));

        Assert.Equal(2, meshes.Count);
        Assert.Equal(3, meshes[0].Vertices.Count);
        Assert.Equal(new BoundingBox(10, 0, 0, 11, 1, 0).ToString(), meshes[0].GetBoundingBox(true).ToString());
        var rotated = meshes[1].GetBoundingBox(true);
        // The turn takes (1,0) to (0,1) and (0,1) to (-1,0), so after the shift x spans 9–10 and y
        // 0–1.
        Assert.Equal((9, 0, 10, 1), (Math.Round(rotated.Min.X, 6), Math.Round(rotated.Min.Y, 6), Math.Round(rotated.Max.X, 6), Math.Round(rotated.Max.Y, 6)));
        Assert.Empty(GlbImporter.ImportGlbModel(null));
    }
}

public class IntervalAndRectangleTests
{
    [Fact]
    public void SubtractsIntervals()
    {
        // A hole inside gives two pieces, and an overlap at one end gives one. A reversed
        // subtrahend (72,32) acts as 32–72, a reversed minuend keeps its direction in the pieces,
        // and disjoint intervals leave the minuend.
        static (double, double)[] Minus(double a, double b, double c, double d) => new Interval(a, b).Substract(new Interval(c, d)).Select(i => (i.T0, i.T1)).ToArray();
        Assert.Equal(new[] { (23.0, 29.0), (34.0, 64.0) }, Minus(23, 64, 29, 34));
        Assert.Equal(new[] { (32.0, 64.0) }, Minus(23, 64, 14, 32));
        Assert.Equal(new[] { (23.0, 32.0) }, Minus(23, 64, 72, 32));
        Assert.Equal(new[] { (64.0, 34.0), (29.0, 23.0) }, Minus(64, 23, 29, 34));
        Assert.Equal(new[] { (0.0, 10.0) }, Minus(0, 10, 20, 30));
        Assert.Equal(new[] { (20.0, 30.0) }, Minus(20, 30, 0, 10));

        var intervals = new List<Interval> { new(5, 1), new(2, 3) };
        // Only reversed intervals are flipped, in place, and the list order is kept: (5,1) becomes
        // (1,5) and stays first.
        intervals.MakeAscending();
        Assert.Equal(new[] { 1.0, 5, 2, 3 }, intervals.SelectMany(i => new[] { i.T0, i.T1 }));
    }

    [Fact]
    public void CentresRectanglesAndStretchesTheirLeftSide()
    {
        var plane = new Plane(P(1, 1), Vector3d.XAxis, Vector3d.YAxis);
        var rectangle = Rectangle3dExtensions.GetCenterRectangle3d(plane, 4, 2);
        var corners = rectangle.To2DArray();
        // A 4 × 2 rectangle centred on (1,1) spans x -1–3 and y 0–2; the array is indexed [row,
        // column] with rows along y.
        Assert.Equal((P(-1, 0), P(3, 0), P(-1, 2), P(3, 2)), (corners[0, 0], corners[0, 1], corners[1, 0], corners[1, 1]));

        // The left edge moves out by 1, so width 4 becomes 5 while the right edge stays; 0 changes
        // nothing.
        var stretched = Rectangle3dExtensions.StretchLeftSide(rectangle, 1);
        Assert.Equal((P(-2, 0), P(3, 2), 5.0, 2.0), (stretched.Corner(0), stretched.Corner(2), stretched.Width, stretched.Height));
        Assert.Equal(rectangle, Rectangle3dExtensions.StretchLeftSide(rectangle, 0));
    }
}

public class PointMatrixTests
{
    /// <summary>A 4×4 grid of unit spacing (rows along y) without its 2×2 top-right corner: an L.</summary>
    static Point3d[,] L()
    {
        var pts = PointMatrixExtensions.CreatePointMatrix(4, 4, Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
        foreach (var (row, col) in new[] { (2, 2), (2, 3), (3, 2), (3, 3) }) pts[row, col] = Point3d.Unset;
        return pts;
    }

    [Fact]
    public void AppliesTheMatrixRules()
    {
        var pts = L();
        // Cells are (row, column): (3,0) is the top of the L's left arm, a convex corner, while
        // (1,1) is inside.
        Assert.True(PointMatrixExtensions.IsConvexCorner(pts, (3, 0)));
        Assert.False(PointMatrixExtensions.IsConvexCorner(pts, (1, 1)));
        // (1,3) has valid neighbours (0,3) and (1,2), since (2,3) is unset; the diagonal (0,2)
        // brings Moore to 3.
        Assert.Equal((2, 3), (PointMatrixExtensions.NeumannNeighboursCount(pts, 1, 3), PointMatrixExtensions.MooreNeighboursCount(pts, 1, 3)));
        Assert.Equal(new[,] { { 1, 1 }, { 0, 0 } }, PointMatrixExtensions.GetBinaryMatrix(pts).Trim(1, 2, 2, 3));

        var cut = L();
        cut.UnsetColumn(0);
        cut.UnsetColumn(1);
        // With columns 0–1 and the top-right corner unset, rows 2–3 are empty, leaving the 2 × 2
        // block at x 2–3, y 0–1.
        Assert.Equal(new[,] { { P(2, 0), P(3, 0) }, { P(2, 1), P(3, 1) } }, cut.RemoveInvalidRowsAndColumns());
        cut.UnsetColumnPart(2, 1, 3);
        Assert.Equal(1, cut.UnsetBackPartOfFirstValidColumnFromLeft(1));
        Assert.Equal((Point3d.Unset, P(3, 1)), (cut[0, 2], cut[1, 3]));

        var grid = PointMatrixExtensions.CreatePointMatrix(2, 2, Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
        Assert.Equal(4, PointMatrixExtensions.GetJaggedGridFromMultipleRectangles(grid, [new(0, 0, 1, 1), new(1, 1, 1, 1)]).GetValidPointsCount());

        var square = Square(2.5).ToNurbsCurve();
        // Only 3 points lie strictly inside; counting boundary points gives 8.
        Assert.Equal(3, pts.Contains(square, PointContainment.Inside, false, 0.001).GetValidPointsCount());
        Assert.Equal(8, pts.Contains(square, PointContainment.Inside, true, 0.001).GetValidPointsCount());
        // The origin, (1,0) and (0,1) lie within 1 of the origin; the L had 12 valid points, so 9
        // remain.
        Assert.Equal(3, pts.MarkPointsWithinRadiusInvalid(Point3d.Origin, 1));
        Assert.Equal(9, pts.GetValidPointsCount());
    }

    /// <summary>
    /// Each face is gridded separately: four 2 × 1 faces give 6 points each and two 1 × 1 faces
    /// give 4 each, so 24 + 8 = 32.
    /// </summary>
    [Fact]
    public void PopulatesTheFacesOfABox() => Assert.Equal(32, new BoundingBox(0, 0, 0, 2, 1, 1).PopulateSquareGrid(1).Count);

    /// <summary>
    /// The hull of the L traces (0,0), (3,0), (3,1), (1,1), (1,3), (0,3), with area 3 × 1 + 1 × 2 =
    /// 5.
    /// </summary>
    [Fact]
    public void ComputesTheOrthogonalConcaveHull() => Assert.Equal(5, L().GetArea(), 9);
}
