/*
 * Offsets Rhino polylines with Clipper2 and converts between Rhino polylines and Clipper paths in
 * the XY plane. Clipper2Offset turns each polyline into a scaled integer Path64 and offsets them
 * all in one pass. It then simplifies the result and rebuilds each path as a closed polyline at Z
 * = 0. ToPath64 and the Path64 ToClosedPolyline use the same scale, so they round-trip.
 */
using System.Collections.Generic;
using Clipper2Lib;
using Rhino.Geometry;
using Polyline = Rhino.Geometry.Polyline;

namespace DorvoTor.RhinoX.Extensions;

public static class ClipperOffsetExtensions
{
    // Path64 coordinates are model coordinates times this, so that the integer paths keep three decimals
    private const double Path64Scale = 1000;

    public static List<Curve> Clipper2Offset(this List<Polyline> polylines, double myDist, double simplificationAccuracy)
    {
        // Sets a miter limit of 2 and an arc tolerance of 0; the last two flags keep collinear
        // points off and the solution orientation unreversed.
        ClipperOffset clipperOffset = new ClipperOffset(2.0, 0.0, false, false);
        foreach (Polyline polyline in polylines)
        {
            EndType type = EndType.Polygon;
            // An open polyline is offset as a strip with square butt ends, while a closed one is
            // offset as a polygon.
            if (!polyline.IsClosed) type = EndType.Butt;
            clipperOffset.AddPath(polyline.ToPath64(), JoinType.Miter, type);
        }
        
        Paths64 solution = new Paths64();

        // The distance is scaled like the coordinates; for example, a distance of 0.5 becomes 500
        // integer units.
        clipperOffset.Execute(myDist * Path64Scale, solution);
        // The tolerance is scaled the same way, and every result path is treated as closed.
        solution = Clipper2Lib.Clipper.SimplifyPaths(solution, simplificationAccuracy * Path64Scale, true);

        List<Curve> curvesList = new List<Curve>();
        foreach (Path64 path64 in solution)
        {
            Polyline closedPolyline = path64.ToClosedPolyline();
            PolylineCurve myPolylineCurve = closedPolyline.ToPolylineCurve();
            curvesList.Add(myPolylineCurve);
        }

        return curvesList;
    }

    public static Path64 ToPath64(this Polyline polyline) 
    { 
        Path64 polylinePath64 = new Path64();

        foreach (Rhino.Geometry.Point3d point in polyline)
        {
            // Z is dropped, and Point64 rounds the scaled doubles; for example, X = 1.23456
            // becomes 1235 and maps back to 1.235.
            polylinePath64.Add(new Point64(point.X * Path64Scale, point.Y * Path64Scale));
        }

        return polylinePath64;
    }

    public static PathD ToPathD(this Polyline polyline) 
    { 
        PathD polylinePathD = new PathD();

        foreach (Point3d point in polyline)
        {
            // PathD keeps the model coordinates unscaled, dropping only Z.
            polylinePathD.Add(new PointD(point.X, point.Y));
        }

        return polylinePathD;
    }

    public static Polyline ToClosedPolyline(this Path64 path64)
    {
        List<Point3d> vertices = new List<Point3d>();

        foreach (Point64 p64 in path64)
        {
            vertices.Add(new Point3d(p64.X / Path64Scale, p64.Y / Path64Scale, 0));
        }

        // Repeating the first point closes the polyline, so the path needs at least one point.
        vertices.Add(new Point3d(path64[0].X / Path64Scale, path64[0].Y / Path64Scale, 0));
        return new Polyline(vertices);
    }

    public static Polyline ToClosedPolyline(this PathD pathD)
    {
        List<Point3d> vertices = new List<Point3d>();
        foreach (PointD ptD in pathD)
        {
            vertices.Add(new Point3d(ptD.x, ptD.y, 0));
        }

        // Like the Path64 overload, this repeats the first point to close the polyline, but
        // without rescaling.
        vertices.Add(new Point3d(pathD[0].x, pathD[0].y, 0));
        return new Polyline(vertices);
    }
}
