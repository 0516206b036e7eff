/*
 * Tests conversions between longitude and latitude, the Polish grid and Web Mercator. It also
 * tests WKT polygon parsing, imperial to metric units, and reprojection about a true centre. The
 * reprojection case uses a simple stretch, x doubled and y tripled, so every expected value can be
 * worked by hand.
 */
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Primitives;
using Xunit;

namespace DorvoTor.Tests.Geometry;

public class CoordinatesConverterTests
{
    /// <summary>
    /// WKT for a Transverse Mercator projection with central meridian 19 and false easting 500000,
    /// which is why longitude 19 lands on easting 500000.
    /// </summary>
    private const string Epsg2180 = "PROJCS[\"CS92\",GEOGCS[\"ETRF2000-PL\",DATUM[\"ETRF2000\",SPHEROID[\"GRS 1980\",6378137,298.257222101],TOWGS84[0,0,0,0,0,0,0]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",0],PARAMETER[\"central_meridian\",19],PARAMETER[\"scale_factor\",0.9993],PARAMETER[\"false_easting\",500000],PARAMETER[\"false_northing\",-5300000],UNIT[\"metre\",1]]";

    [Fact]
    public void ProjectsLongitudeLatitudeToPolishGrid()
    {
        // On the central meridian the easting equals the false easting. The inverse recovers the
        // input to a millionth of a degree.
        var (easting, northing) = CoordinatesConverter.FromEPSG4326toEPSG2180(19, 52);
        Assert.Equal(500000, easting, 0.01);
        Assert.Equal(459309, northing, 1.0);

        var back = CoordinatesConverter.FromEPSG2180toEPSG4326(easting, northing);
        Assert.Equal(52, back.Latitude, 1e-6);
        Assert.Equal(19, back.Longitude, 1e-6);

        var (x, y) = CoordinatesConverter.ReprojectFromEPSG2180ToWebMercator(easting, northing);
        // Web Mercator X is the longitude in radians times the sphere radius 6378137. The round
        // trip back to the grid agrees within 5 cm.
        Assert.Equal(19 * Math.PI / 180 * 6378137, x, 1.0);
        var (e, n) = CoordinatesConverter.ReprojectFromWebMercatorToEPSG2180(x, y);
        Assert.Equal(easting, e, 0.05);
        Assert.Equal(northing, n, 0.05);
    }

    [Fact]
    public void ConverterFromWktTakesLongitudeThenLatitude()
    {
        // The returned converter takes longitude first, then latitude, and matches the values of
        // the first test.
        var (x, y) = CoordinatesConverter.GetConverterFromWkt(Epsg2180)(19, 52);
        Assert.Equal(500000, x, 0.01);
        Assert.Equal(459309, y, 1.0);
    }

    [Fact]
    public void ReadsPolygonWkt()
    {
        var expected = new[] { new[] { 0.0, 0 }, new[] { 10.0, 0 }, new[] { 10.0, 5.5 } };
        // A space before the parentheses is accepted, and each vertex becomes an x, y array.
        Assert.Equal(expected, CoordinatesConverter.FromWKTToListOfDoubles("POLYGON((0 0, 10 0, 10 5.5))"));
        Assert.Equal(expected, CoordinatesConverter.FromWKTToListOfDoubles("POLYGON ((0 0, 10 0, 10 5.5))"));
        // 10 feet is 3.048 metres, and a square foot is 0.092903 square metres.
        Assert.Equal(3.048, CoordinatesConverter.ConvertFromImperialToMetricLength(10), 5);
        Assert.Equal(0.092903, CoordinatesConverter.ConvertFromImperialToMetricArea(1), 5);
    }

    [Fact]
    public void ReprojectsAboutTheTrueCentre()
    {
        ReprojectionDelegate stretch = (x, y) => (2 * x, 3 * y);
        var current = Point3D.Origin;
        var trueCentre = new Point3D(10, 20, 0);

        // With the stretch, the forward transform moves by the true centre (10, 20). The back
        // transform is the stretched negative, (2 × -10, 3 × -20) = (-20, -60).
        var (to, back) = CoordinatesConverter.GetTransformsToTrueCenterAndBack(current, trueCentre, stretch);
        Assert.Equal((10, 20, 0), Rounded.Of(to.ToLocation()));
        Assert.Equal((-20, -60, 0), Rounded.Of(back.ToLocation()));

        // In each case (1, 1) becomes (2, 3) and Z is carried unchanged.
        Assert.Equal((2, 3, 5), Rounded.Of(new Point3D(1, 1, 5).Reproject(current, trueCentre, stretch)));
        Assert.Equal((2, 3), Rounded.Of(new Point2D(1, 1).Reproject(current, trueCentre, stretch)));
        Assert.Equal((2, 3, 5), Rounded.Of(new Point3D(1, 1, 5).Reproject(stretch)));
        Assert.Equal((2, 3, 5), Rounded.Of(new Polyline3D([new Point3D(1, 1, 5)]).Reproject(current, trueCentre, stretch).Points[0]));

        var placed = Matrix3D.CreateTranslation(new Vector3D(1, 1, 5)) * Matrix3D.CreateRotationZ(Math.PI / 2);
        // The placed matrix keeps its rotation, so its X axis still maps to Y. Its location is
        // stretched from (1, 1, 5) to (2, 3, 5), and the source matrix is unchanged.
        var reprojected = placed.Reproject(current, trueCentre, stretch);
        Assert.Equal((2, 3, 5), Rounded.Of(reprojected.ToLocation()));
        Assert.Equal((0, 1, 0), Rounded.Of(Vector3D.XAxis.Transform(reprojected)));
        Assert.Equal((1, 1, 5), Rounded.Of(placed.ToLocation()));
    }
}
