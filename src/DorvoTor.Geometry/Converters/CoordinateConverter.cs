/*
 * Reprojects coordinates with ProjNet between WGS84 (EPSG:4326), the ETRF2000-PL / CS92 grid
 * (EPSG:2180) and Web Mercator, and adds small helpers for unit conversion, polygon WKT parsing
 * and origin shifts. The coordinate systems and the four fixed transformations are static fields,
 * built once and reused by every call. GetConverterFromWkt instead builds a transformation on
 * demand. Geographic values go into ProjNet as longitude then latitude, so methods that return
 * latitude first swap the output.
 */
using DorvoTor.Common;
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Primitives;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using System.Globalization;

namespace DorvoTor.Geometry.Converters;

public static class CoordinatesConverter
{
    private static readonly GeographicCoordinateSystem _epsg4326 = GeographicCoordinateSystem.WGS84;

    /// <summary>
    /// Built from inline WKT: a Transverse Mercator grid on the GRS 1980 spheroid with central
    /// meridian 19, scale factor 0.9993 and false northing -5300000, in metres.
    /// </summary>
    private static readonly CoordinateSystem _epsg2180 = new CoordinateSystemFactory().CreateFromWkt("PROJCS[\"ETRF2000-PL / CS92\",GEOGCS[\"ETRF2000-PL\",DATUM[\"ETRF2000 Poland\",SPHEROID[\"GRS 1980\",6378137,298.257222101],TOWGS84[0,0,0,0,0,0,0]],PRIMEM[\"Greenwich\",0,AUTHORITY[\"EPSG\",\"8901\"]],UNIT[\"degree\",0.0174532925199433,AUTHORITY[\"EPSG\",\"9122\"]],AUTHORITY[\"EPSG\",\"9702\"]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",0],PARAMETER[\"central_meridian\",19],PARAMETER[\"scale_factor\",0.9993],PARAMETER[\"false_easting\",500000],PARAMETER[\"false_northing\",-5300000],UNIT[\"metre\",1,AUTHORITY[\"EPSG\",\"9001\"]],AUTHORITY[\"EPSG\",\"2180\"]]");

    private static readonly ProjectedCoordinateSystem _webMercator = ProjectedCoordinateSystem.WebMercator;

    private static readonly CoordinateTransformationFactory _coordinateTransformator = new();

    /// <summary>
    /// Static initializers run from top to bottom, so these transformation fields must stay below
    /// the systems and the factory they read.
    /// </summary>
    private static readonly ICoordinateTransformation _transformationfromEPSG4326toEPSG2180 = _coordinateTransformator.CreateFromCoordinateSystems(_epsg4326, _epsg2180);

    private static readonly ICoordinateTransformation _transformationEPSG2180toEPSG4326 = _coordinateTransformator.CreateFromCoordinateSystems(_epsg2180, _epsg4326);

    private static readonly ICoordinateTransformation _transformationFromEPSG2180toWebMercator = _coordinateTransformator.CreateFromCoordinateSystems(_epsg2180, _webMercator);

    private static readonly ICoordinateTransformation _transformationFromWebMercatorToEPSG2180 = _coordinateTransformator.CreateFromCoordinateSystems(_webMercator, _epsg2180);

    public static double ConvertFromImperialToMetricLength(double value) => value * Constants.METER_PER_FEET;

    /// <summary>
    /// Area scales by the square of the length factor, so one square foot becomes METER_PER_FEET
    /// squared square metres.
    /// </summary>
    public static double ConvertFromImperialToMetricArea(double value) => value * Math.Pow(Constants.METER_PER_FEET, 2);

    public static (double X, double Y) ReprojectFromEPSG2180ToWebMercator(double x, double y)
        => _transformationFromEPSG2180toWebMercator.MathTransform.Transform(x, y);

    public static (double X, double Y) ReprojectFromWebMercatorToEPSG2180(double x, double y)
        => _transformationFromWebMercatorToEPSG2180.MathTransform.Transform(x, y);

    /// <summary>
    /// Parses the target system from WKT on every call and always uses WGS84 as the source. The
    /// returned delegate captures that transformation and takes longitude first, so it can be
    /// reused without parsing again.
    /// </summary>
    public static ReprojectionDelegate GetConverterFromWkt(string wktString)
    {
        var factory = new CoordinateSystemFactory();
        var anotherCRS = factory.CreateFromWkt(wktString);

        var transformation = _coordinateTransformator.CreateFromCoordinateSystems(_epsg4326, anotherCRS);

        return (longitude, latitude) => FromEPSG4326ToGivenCoordinateSystem(longitude, latitude, transformation);
    }

    private static (double Easting, double Northing) FromEPSG4326ToGivenCoordinateSystem(double longitude, double latitude, ICoordinateTransformation transformation)
    {
        double[] epsg4326 = [longitude, latitude];

        var projected = transformation.MathTransform.Transform(epsg4326);

        return (projected[0], projected[1]);
    }

    /// <returns>Easting and northing in EPSG:2180.</returns>
    public static (double Easting, double Northing) FromEPSG4326toEPSG2180(double longitude, double latitude)
    {
        double[] epsg4326 = [longitude, latitude];

        var epsg2180 = _transformationfromEPSG4326toEPSG2180.MathTransform.Transform(epsg4326);

        return (epsg2180[0], epsg2180[1]);
    }

    public static (double Latitude, double Longitude) FromEPSG2180toEPSG4326(double easting, double northing)
    {
        double[] epsg2180 = [easting, northing];

        var epsg4326 = _transformationEPSG2180toEPSG4326.MathTransform.Transform(epsg2180);

        // ProjNet returns [longitude, latitude], so the indices are swapped to fill the
        // latitude-first tuple.
        return (epsg4326[1], epsg4326[0]);
    }

    /// <summary>
    /// Pass-through with no reprojection: northing comes back as latitude and easting as longitude,
    /// in the latitude-first order of FromEPSG2180toEPSG4326.
    /// </summary>
    public static (double Latitude, double Longitude) EmptyConverterLocalTo4326(double easting, double northing)
        => (northing, easting);

    /// <summary>
    /// Pass-through for the other direction: both values come back in the order they were given,
    /// with no swap.
    /// </summary>
    public static (double Easting, double Northing) EmptyConverter4326ToLocal(double latitude, double longitude)
        => (latitude, longitude);

    public static List<double[]> FromWKTToListOfDoubles(string wktGeometry)
    {
        var doubles = new List<double[]>();
        // Strips the POLYGON keyword and the outer double parentheses, then splits on commas.
        // "POLYGON ((1 2, 3 4))" leaves " 1 2" and " 3 4", which become [1, 2] and [3, 4].
        var pointsAsText = wktGeometry.Replace("POLYGON", "").Replace("((", "").Replace("))", "").Split(",");

        for (int j = 0; j < pointsAsText.Length; j++)
        {
            // Empty entries are dropped, so the space after each comma does no harm. Only the
            // first two numbers are parsed, with invariant culture, so a third value is ignored
            // and a piece with fewer than two throws.
            string[] point = pointsAsText[j].Split(" ", StringSplitOptions.RemoveEmptyEntries);
            var coordinates = new double[] { double.Parse(point[0], CultureInfo.InvariantCulture),
                double.Parse(point[1], CultureInfo.InvariantCulture) };
            doubles.Add(coordinates);
        }

        return doubles;
    }

    /// <summary>
    /// Returns transforms to set origin of new coordinate system to True center of origin.
    /// Without this, the base location may be shifted by few meters from the true center of new coordinate system.
    /// </summary>
    /// <returns>tuple where item1 is inital translation (currentOrigin to trueOrigin) and item2 transform to new coordinate system</returns>
    public static (Matrix3D To, Matrix3D Back)
        GetTransformsToTrueCenterAndBack(
        Point3D currentCenter,
        Point3D trueCenter,
        ReprojectionDelegate reprojectionDelegate)
    {
        // The first transform shifts by trueCenter minus currentCenter: current (10, 20, 0) and
        // true (12, 25, 0) give a shift of (2, 5, 0).
        Matrix3D initialTransform = Matrix3D.CreateTranslation(trueCenter - currentCenter);

        // The second transform translates by the negated reprojected true center, which moves that
        // point onto the origin: a center reprojected to (500100, 300200) gives a shift of
        // (-500100, -300200).
        var center = reprojectionDelegate(trueCenter.X, trueCenter.Y);
        Matrix3D transform = Matrix3D.CreateTranslation(-new Vector2D(center.x, center.y));

        return (initialTransform, transform);
    }
}
