/*
 * Checks that geometry types serialize through Newtonsoft.Json as compact nested arrays and read
 * back to equal values. It also checks how null and malformed input behave. Finally it checks that
 * two System.Text.Json converters on one options object give the same array shape. Most cases go
 * through RoundTrip, which asserts the exact text before deserializing, so any change to number
 * formatting or element order fails at that check first.
 */
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;
using Newtonsoft.Json;
using Xunit;
using Stj = System.Text.Json;

namespace DorvoTor.Tests.Geometry;

public class JsonTests
{
    /// <summary>
    /// Asserts the serialized text before reading it back, so a test fails on the wire format even
    /// when deserialization would still succeed. The caller checks the returned value.
    /// </summary>
    private static T RoundTrip<T>(T value, string expectedJson)
    {
        string json = JsonConvert.SerializeObject(value);
        Assert.Equal(expectedJson, json);
        return JsonConvert.DeserializeObject<T>(json);
    }

    [Fact]
    public void PrimitivesTravelAsPlainArrays()
    {
        // Doubles are written with a trailing .0 even when whole, so 1 becomes 1.0. Values read
        // back are compared after rounding to six places.
        Assert.Equal((1, 2.5, -3), Rounded.Of(RoundTrip(new Point3D(1, 2.5, -3), "[1.0,2.5,-3.0]")));
        Assert.Equal((1, 2), Rounded.Of(RoundTrip(new Point2D(1, 2), "[1.0,2.0]")));
        var v2 = RoundTrip(new Vector2D(3, 4), "[3.0,4.0]");
        Assert.Equal((3, 4), (v2.X, v2.Y));
        Assert.Equal((0, 0, 1), Rounded.Of(RoundTrip(Vector3D.ZAxis, "[0.0,0.0,1.0]")));
        Assert.Equal(4, RoundTrip(new Vector4D(1, 2, 3, 4), "[1.0,2.0,3.0,4.0]").W);

        // A polyline is written as an array of point arrays, with no wrapper object around it.
        var pl2 = RoundTrip(new Polyline2D([new Point2D(0, 0), new Point2D(1, 0)]), "[[0.0,0.0],[1.0,0.0]]");
        Assert.Equal([(0, 0), (1, 0)], pl2.Points.Select(Rounded.Of));
        var pl3 = RoundTrip(new Polyline3D([new Point3D(0, 0, 1), new Point3D(1, 0, 2)]), "[[0.0,0.0,1.0],[1.0,0.0,2.0]]");
        Assert.Equal([(0, 0, 1), (1, 0, 2)], pl3.Points.Select(Rounded.Of));

        // No expected text is given here. The check is that every element of ToArray survives the
        // round trip, including the near-zero cosine terms of the quarter-turn rotation.
        var matrix = Matrix3D.CreateTranslation(new Vector3D(5, 6, 7)) * Matrix3D.CreateRotationZ(Math.PI / 2);
        var back = JsonConvert.DeserializeObject<Matrix3D>(JsonConvert.SerializeObject(matrix));
        Assert.Equal(matrix.ToArray(), back.ToArray());

        // Colour components are written as plain integers, unlike the geometry types.
        var colour = RoundTrip(new Colour(1, 2, 3, 4), "[1,2,3,4]");
        Assert.Equal((1, 2, 3, 4), (colour.R, colour.G, colour.B, colour.A));
    }

    [Fact]
    public void ComposedPrimitivesRoundTrip()
    {
        // The outer loop comes from a 10 by 10 rectangle and has five points, with its start
        // repeated at the end. The third argument comes back as Elevation.
        var hatch = new Hatch2D(new Rectangle2D(0, 0, 10, 10).ToPolyline2D(), new Rectangle2D(2, 2, 4, 4).ToPolyline2D(), 3);
        var hatchBack = JsonConvert.DeserializeObject<Hatch2D>(JsonConvert.SerializeObject(hatch));
        Assert.Equal(5, hatchBack.Outer.Points.Count);
        Assert.Equal((2, 2), Rounded.Of(hatchBack.Inner.Single().Start));
        Assert.Equal(3, hatchBack.Elevation);

        var text = new Text3D("Hall", Plane3D.GetXYFrom(new Point3D(1, 2, 3)), 2.5f, TextJustification.BottomRight);
        var textBack = JsonConvert.DeserializeObject<Text3D>(JsonConvert.SerializeObject(text));
        Assert.Equal(("Hall", 2.5f, TextJustification.BottomRight), (textBack.Text, textBack.Height, textBack.TextJustification));
        Assert.Equal((1, 2, 3), Rounded.Of(textBack.Plane.Origin));

        // A 2 by 1 profile, 3 high, moved 10 along X. Its bounding box reaches (12, 1, 3) only if
        // the transform survives serialization.
        var ext = new Extrusion(new Rectangle2D(0, 0, 2, 1).ToPolyline2D(), 3, true, Matrix3D.CreateTranslation(new Vector3D(10, 0, 0)));
        var extBack = JsonConvert.DeserializeObject<Extrusion>(JsonConvert.SerializeObject(ext));
        Assert.Equal((3, true), (extBack.Height, extBack.IsCapped));
        Assert.Equal((12, 1, 3), Rounded.Of(extBack.GetBoundingBox().Max));

        // A cube of size 2 has 12 triangles, which gives 36 indices, and it spans -1 to 1 on each
        // axis.
        var mesh = JsonConvert.DeserializeObject<Mesh>(JsonConvert.SerializeObject(Mesh.CreateCube(2)));
        Assert.Equal(36, mesh.Indices.Count);
        Assert.Equal((1, 1, 1), Rounded.Of(mesh.GetBoundingBox().Max));
    }

    [Fact]
    public void NullsReadAsInvalidAndMalformedArraysAreRefused()
    {
        // JSON null does not throw for these value types. Points read as invalid, a matrix gets
        // NaN elements and a colour reads with red 255. The reference type Polyline2D reads as
        // null.
        Assert.False(JsonConvert.DeserializeObject<Point3D>("null").IsValid);
        Assert.False(JsonConvert.DeserializeObject<Point2D>("null").IsValid);
        Assert.True(double.IsNaN(JsonConvert.DeserializeObject<Matrix3D>("null")[0, 0]));
        Assert.Equal(255, JsonConvert.DeserializeObject<Colour>("null").R);
        Assert.Null(JsonConvert.DeserializeObject<Polyline2D>("null"));

        // Wrong shapes throw: an object where a point belongs, three numbers for a 2D point, and
        // bare numbers where point arrays belong.
        Assert.ThrowsAny<JsonException>(() => JsonConvert.DeserializeObject<Point3D>("{}"));
        Assert.ThrowsAny<JsonException>(() => JsonConvert.DeserializeObject<Point2D>("[1,2,3]"));
        Assert.ThrowsAny<JsonException>(() => JsonConvert.DeserializeObject<Polyline2D>("[1,2]"));
    }

    [Fact]
    public void SystemTextJsonConvertersRoundTrip()
    {
        // System.Text.Json uses only the converters added here, and its default serializer does
        // not handle multidimensional arrays such as int[,].
        var options = new Stj.JsonSerializerOptions();
        options.Converters.Add(new DorvoTor.Geometry.Converters.Json.Polyline3DJsonConverter());
        options.Converters.Add(new DorvoTor.Geometry.Converters.Json.Array2DJsonConverter<int>());

        var pl3 = new Polyline3D([new Point3D(0, 0, 1), new Point3D(1.5, 0, 2)]);
        string json = Stj.JsonSerializer.Serialize(pl3, options);
        // Unlike the Newtonsoft output above, whole numbers are written without a trailing .0.
        Assert.Equal("[[0,0,1],[1.5,0,2]]", json);
        Assert.Equal([(0, 0, 1), (1.5, 0, 2)], Stj.JsonSerializer.Deserialize<Polyline3D>(json, options).Points.Select(Rounded.Of));

        Assert.Equal("[[1,2],[3,4]]", Stj.JsonSerializer.Serialize(new[,] { { 1, 2 }, { 3, 4 } }, options));
        Assert.Equal(new[,] { { 1, 2 }, { 3, 4 } }, Stj.JsonSerializer.Deserialize<int[,]>("[[1,2],[3,4]]", options));
        // A ragged row and a flat array where points are expected both raise System.Text.Json's
        // own JsonException, not the Newtonsoft one.
        Assert.Throws<Stj.JsonException>(() => Stj.JsonSerializer.Deserialize<int[,]>("[[1,2],[3]]", options));
        Assert.Throws<Stj.JsonException>(() => Stj.JsonSerializer.Deserialize<Polyline3D>("[1]", options));
    }
}
