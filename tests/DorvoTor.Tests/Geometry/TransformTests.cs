/*
 * Holds the Rounded helper, which the other test files use to compare points and vectors as tuples
 * rounded to six places. It then tests how Matrix3D builds and composes transforms, rotations,
 * reflections, axis-angle rotation and quaternion values. Plane3D axes and transforms are tested
 * last. Rounding absorbs small trigonometric errors, such as cos(π/2) not being exactly zero, so
 * expected values can be written as whole numbers.
 */
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Primitives;
using Xunit;

namespace DorvoTor.Tests.Geometry;

internal static class Rounded
{
    public static (double, double, double) Of(Point3D p) => (Math.Round(p.X, 6), Math.Round(p.Y, 6), Math.Round(p.Z, 6));
    public static (double, double, double) Of(Vector3D v) => (Math.Round(v.X, 6), Math.Round(v.Y, 6), Math.Round(v.Z, 6));
    public static (double, double) Of(Point2D p) => (Math.Round(p.X, 6), Math.Round(p.Y, 6));
}

public class Matrix3DTests
{
    private static readonly Point3D P = new(1, 2, 3);

    [Fact]
    public void MovesScalesAndComposesPoints()
    {
        Assert.Equal((11, 22, 33), Rounded.Of(P.Transform(Matrix3D.CreateTranslation(new Vector3D(10, 20, 30)))));
        Assert.Equal((11, 22, 3), Rounded.Of(P.Transform(Matrix3D.CreateTranslation(new Vector2D(10, 20)))));
        Assert.Equal((2, 6, 12), Rounded.Of(P.Transform(Matrix3D.CreateScale(2, 3, 4))));
        // Scaling by 2 about (-1, -1) maps x to -1 + 2 × (1 + 1) = 3 and y to -1 + 2 × (2 + 1) =
        // 5. Z is doubled to 6.
        Assert.Equal((3, 5, 6), Rounded.Of(P.Transform(Matrix3D.CreateScale(new Point2D(-1, -1), 2))));

        // second * first: scale first, then move
        var m = Matrix3D.CreateTranslation(new Vector3D(1, 0, 0)) * Matrix3D.CreateScale(10);
        // (1, 2, 3) is scaled by 10 to (10, 20, 30), then moved 1 on X to (11, 20, 30). The other
        // order would give (20, 20, 30).
        Assert.Equal((11, 20, 30), Rounded.Of(P.Transform(m)));
        Assert.True(Matrix3D.CreateTranslation(new Vector3D(1, 2, 3)).IsTranslationOnly());
        // An array of 15 numbers is refused.
        Assert.Throws<ArgumentException>(() => new Matrix3D(new double[15]));
    }

    [Fact]
    public void RotatesAboutTheAxesCounterClockwise()
    {
        double q = Math.PI / 2;
        Assert.Equal((0, 1, 0), Rounded.Of(new Point3D(1, 0, 0).Transform(Matrix3D.CreateRotationZ(q))));
        Assert.Equal((0, 0, 1), Rounded.Of(new Point3D(0, 1, 0).Transform(Matrix3D.CreateRotationX(q))));
        Assert.Equal((1, 0, 0), Rounded.Of(new Point3D(0, 0, 1).Transform(Matrix3D.CreateRotationY(q))));
        // Turning (2, 1, 0) a quarter turn about a Z-parallel axis through (1, 1, 0) gives (1, 2,
        // 0). The axis length of 5 does not scale the result.
        Assert.Equal((1, 2, 0), Rounded.Of(new Point3D(2, 1, 0).Transform(Matrix3D.CreateRotationMatrix(new Vector3D(0, 0, 5), q, new Point3D(1, 1, 0)))));

        // Y to Z mapping
        Assert.Equal((0, 1, 0), Rounded.Of(new Point3D(0, 0, 1).Transform(Matrix3D.Identity.MapYToZ())));
    }

    [Fact]
    public void RotationsAboutACentreKeepTheCentreInPlace()
    {
        double q = Math.PI / 2;
        // In each case the point is one unit step from the centre, and the step turns a quarter
        // turn counter-clockwise about the axis.
        Assert.Equal((1, 2, 0), Rounded.Of(new Point3D(2, 1, 0).Transform(Matrix3D.CreateRotationZ(q, new Point3D(1, 1, 0)))));
        Assert.Equal((0, 1, 2), Rounded.Of(new Point3D(0, 2, 1).Transform(Matrix3D.CreateRotationX(q, new Point3D(0, 1, 1)))));
        Assert.Equal((2, 0, 1), Rounded.Of(new Point3D(1, 0, 2).Transform(Matrix3D.CreateRotationY(q, new Point3D(1, 0, 1)))));
    }

    [Fact]
    public void ReflectsAcrossAPlane()
    {
        var plane = new Plane3D(new Point3D(0, 0, 5), Vector3D.ZAxis);
        // Reflecting across the plane z = 5 sends z = 7 to z = 3.
        Assert.Equal((1, 2, 3), Rounded.Of(new Point3D(1, 2, 7).Transform(Matrix3D.CreateReflection(plane))));
        // The axis-named reflections flip a single coordinate: YAxis negates X, XAxis negates Y
        // and ZAxis negates Z.
        Assert.Equal((-1, 2, 3), Rounded.Of(P.Transform(Matrix3D.CreateReflectionYAxis())));
        Assert.Equal((1, -2, 3), Rounded.Of(P.Transform(Matrix3D.CreateReflectionXAxis())));
        Assert.Equal((1, 2, -3), Rounded.Of(P.Transform(Matrix3D.CreateReflectionZAxis())));
    }

    [Fact]
    public void AxisAngleRotationTurnsTheSameWayAsTheOtherRotations()
    {
        Assert.Equal((0, 1, 0), Rounded.Of(new Point3D(1, 0, 0).Transform(Matrix3D.CreateFromAxisAngle(Vector3D.ZAxis, Math.PI / 2))));
    }

    [Fact]
    public void QuaternionHoldsHalfTheAngle()
    {
        // A half turn about Z gives the half-angle sine 1 in Z and the cosine 0 in W.
        var q = Quaternion.Create(Vector3D.ZAxis, Math.PI);
        Assert.Equal((0, 0, 1, 0), (Math.Round(q.X, 6), Math.Round(q.Y, 6), Math.Round(q.Z, 6), Math.Round(q.W, 6)));
    }
}

public class Plane3DTests
{
    [Fact]
    public void PlaneAxesFollowTheRightHandRule()
    {
        // Points at the origin, along X and along Y in the plane z = 2 give the normal +Z.
        var plane = new Plane3D(new Point3D(0, 0, 2), new Point3D(5, 0, 2), new Point3D(0, 3, 2));
        Assert.Equal((0, 0, 1), Rounded.Of(plane.ZAxis));

        var tilted = new Plane3D(Point3D.Origin, new Vector3D(0, 3, 4));
        // The normal (0, 3, 4) is scaled to unit length, and X cross Y reproduces it.
        Assert.Equal((0, 0.6, 0.8), Rounded.Of(tilted.ZAxis));
        Assert.Equal((0, 0.6, 0.8), Rounded.Of(Vector3D.Cross(tilted.XAxis, tilted.YAxis)));
        // For the XY plane built from a normal alone, the Y axis comes out as -X. The plane from
        // GetXYFrom below has its X axis along +X instead.
        Assert.Equal((-1, 0, 0), Rounded.Of(new Plane3D(Point3D.Origin, Vector3D.ZAxis).YAxis));
    }

    [Fact]
    public void PlaneMovesAndTurnsWithAMatrix()
    {
        var plane = Plane3D.GetXYFrom(new Point3D(1, 0, 0));
        // A rotation moves the origin and turns both axes. The translation below moves only the
        // origin.
        var turned = plane.Transform(Matrix3D.CreateRotationZ(Math.PI / 2));
        Assert.Equal((0, 1, 0), Rounded.Of(turned.Origin));
        Assert.Equal((0, 1, 0), Rounded.Of(turned.XAxis));
        Assert.Equal((-1, 0, 0), Rounded.Of(turned.YAxis));

        var moved = plane.Transform(Matrix3D.CreateTranslation(new Vector3D(0, 0, 4)));
        Assert.Equal((1, 0, 4), Rounded.Of(moved.Origin));
        Assert.Equal((1, 0, 0), Rounded.Of(moved.XAxis));
        // D is -4 for the plane z = 4 with normal +Z, consistent with n·p + D = 0.
        Assert.Equal(-4, moved.D, 9);
        // Translate starts from the unmoved plane, so its origin ends at Z 7.
        Assert.Equal((1, 0, 7), Rounded.Of(plane.Translate(new Vector3D(0, 0, 7)).Origin));
    }
}
