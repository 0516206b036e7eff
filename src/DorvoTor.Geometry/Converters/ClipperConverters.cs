/*
 * Extension methods that carry the project's 2D points and polylines into Clipper2's
 * double-precision PointD, PathD and PathsD, and back again, point by point in both directions. A
 * second list conversion also checks the orientation of each path with Clipper and reverses any
 * path that is not positive, so every path it returns winds the same way.
 */
using Clipper2Lib;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Converters;
public static class ClipperConverters
{
    public static Point2D ToPoint2D(this PointD pointd) => new(pointd.x, pointd.y);
    public static PointD ToPointD(this Point2D point2D) => new(point2D.X, point2D.Y);

    public static PathD ToPathD(this Polyline2D polyline) => new(polyline.Points.Select(o => o.ToPointD()));

    public static PathsD ToPathsD(this IEnumerable<Polyline2D> polylines)
    {
        var result = new PathsD();

        foreach (var polyline in polylines)
        {
            PathD path = polyline.ToPathD();
            result.Add(path);
        }

        return result;
    }

    /// <summary>
    /// If a path is not positive, the path will be reversed and added to the list of paths
    /// </summary>
    public static PathsD ToPathsDAndMakeSurePositiveWinding(this IEnumerable<Polyline2D> polylines)
    {
        var result = new PathsD();

        foreach (var polyline in polylines)
        {
            PathD path = polyline.ToPathD();

            // The reversal happens in place on the freshly built PathD, so the point order of the
            // source polyline is left unchanged.
            if (!Clipper.IsPositive(path))
                path.Reverse();

            result.Add(path);
        }

        return result;
    }

    public static IEnumerable<Polyline2D> ToPolylines2D(this PathsD paths) => paths.Select(o => o.ToPolyline2D());

    public static Polyline2D ToPolyline2D(this PathD pathD) => new(pathD.Select(o => o.ToPoint2D()));
}
