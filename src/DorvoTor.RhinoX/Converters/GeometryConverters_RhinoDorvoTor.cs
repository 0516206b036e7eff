/*
 * Converts geometry between the DorvoTor primitive types and RhinoCommon types in both directions:
 * points, vectors, lines, planes, polylines and point grids. Most methods map coordinates field by
 * field, and some 2D results are built by dropping Z and then rebuilding 3D values with Z set to
 * 0. Invalid or unset points keep that state across the conversion instead of carrying garbage
 * coordinates. The densify methods break a Rhino curve into pieces with ExplodeCurve_Heavy, then
 * use SegmentizeCurve to replace each non-linear piece with points spaced along it.
 */
using DorvoTor.Geometry.Primitives;
using DorvoTor.RhinoX.Extensions;
using DorvoTor.RhinoX.Primitives;
using Rhino.Geometry;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plane3D = DorvoTor.Geometry.Primitives.Plane3D;
using Vector3D = DorvoTor.Geometry.Primitives.Vector3D;
using Line3D = DorvoTor.Geometry.Primitives.Line3D;
using Point3D = DorvoTor.Geometry.Primitives.Point3D;

namespace DorvoTor.RhinoX.Converters;

public static class GeometryConverters_RhinoDorvoTor
{
    /// <summary>
    /// Each axis goes through ToRhinoVector3d and the origin through ToPoint3d, so an invalid
    /// origin becomes Point3d.Unset.
    /// </summary>
    public static Rhino.Geometry.Plane ToRhinoPlane(this Plane3D plane3d) => new(ToPoint3d(plane3d.Origin), ToRhinoVector3d(plane3d.XAxis), ToRhinoVector3d(plane3d.YAxis));

    public static Plane3D ToPlane3D(this Rhino.Geometry.Plane plane3d) => new(ToPoint3D(plane3d.Origin), ToVector3D(plane3d.XAxis), ToVector3D(plane3d.YAxis));

    public static Rhino.Geometry.Vector3d ToRhinoVector3d(this DorvoTor.Geometry.Primitives.Vector3D vector3D) => new Rhino.Geometry.Vector3d(vector3D.X, vector3D.Y, vector3D.Z);

    public static DorvoTor.Geometry.Primitives.Vector3D ToVector3D(this Rhino.Geometry.Vector3d vector3D) => new DorvoTor.Geometry.Primitives.Vector3D(vector3D.X, vector3D.Y, vector3D.Z);

    public static Rhino.Geometry.Line ToRhino(this DorvoTor.Geometry.Primitives.Line3D line3D) => new Rhino.Geometry.Line(ToPoint3d(line3D.Start), ToPoint3d(line3D.End));

    public static DorvoTor.Geometry.Primitives.Line3D ToLine3D(this Rhino.Geometry.Line line3D) => new DorvoTor.Geometry.Primitives.Line3D(ToPoint3D(line3D.From), ToPoint3D(line3D.To));

    /// <summary>
    /// Returns a new polyline with every Z flattened to 0; X and Y are kept and the input is not
    /// changed.
    /// </summary>
    public static Polyline ToPolyline(this Polyline polyline)
    {
        return new Polyline(polyline.Select(o => new Point3d(o.X, o.Y, 0)));
    }

    /// <summary>
    /// Drops Z, so points that differ only in height fall onto the same 2D point.
    /// </summary>
    public static Polyline2d ToPolyline2d(this Polyline polyline)
    {
        return new Polyline2d(polyline.Select(o => new Point2d(o.X, o.Y)));
    }

    public static DorvoTor.Geometry.Primitives.Polyline2D ToPolyline2D(this Polyline2d polyline)
    {
        return new DorvoTor.Geometry.Primitives.Polyline2D(polyline.Points.Select(o => new Point2D(o.X, o.Y)));
    }

    public static Polyline2d ToPolyline2d(this DorvoTor.Geometry.Primitives.Polyline2D polyline)
    {
        return new Polyline2d(polyline.Points.Select(o => new Point2d(o.X, o.Y)));
    }

    public static Polyline ToPolyline(this Polyline2d polyline)
    {
        return new Polyline(polyline.Points.Select(o => new Point3d(o.X, o.Y, 0)));
    }

    public static Polyline ToRhinoPolyline(this Geometry.Primitives.Polyline2D polyline2d)
    {
        return new Polyline(polyline2d.Points.Select(o => o.ToPoint3d()));
    }

    public static Polyline ToRhinoPolyline(this Geometry.Primitives.Polyline3D polyline3d)
    {
        return new Polyline(polyline3d.Points.Select(o => o.ToPoint3d()));
    }

    public static IEnumerable<Polyline> ToRhino(this IEnumerable<Geometry.Primitives.Polyline3D> polylines)
    {
        return polylines.Select(o => o.ToRhinoPolyline());
    }

    public static IEnumerable<Geometry.Primitives.Polyline3D> ToPolyline3D(this IEnumerable<Polyline> polylines)
    {
        return polylines.Select(o => o.ToPolyline3D());
    }

    /// <summary>
    /// Converts the grid cell by cell into an array with the same dimensions; a Rhino point that is
    /// not valid becomes Point3D.Invalid through ToPoint3D.
    /// </summary>
    public static Geometry.Primitives.Point3D[,] ToPoints3D(this Point3d[,] pts)
    {
        var s1 = pts.GetLength(0);
        var s2 = pts.GetLength(1);
        var l = new Geometry.Primitives.Point3D[s1, s2];
        for (int i = 0; i < s1; i++)
        {
            for (int j = 0; j < s2; j++)
            {
                l[i, j] = pts[i, j].ToPoint3D();
            }
        }

        return l;
    }

    public static Point3d[,] ToPoints3d(this Geometry.Primitives.Point3D[,] pts)
    {
        // A null grid gives null rather than an exception.
        if (pts == null)
        {
            return null;
        }

        var s1 = pts.GetLength(0);
        var s2 = pts.GetLength(1);
        var l = new Point3d[s1, s2];
        for (int i = 0; i < s1; i++)
        {
            for (int j = 0; j < s2; j++)
            {
                l[i, j] = pts[i, j].ToPoint3d();
            }
        }

        return l;
    }

    public static IEnumerable<DorvoTor.Geometry.Primitives.Point2D> ToPolylines2D(this IEnumerable<Point3d> polylines)
    {
        return polylines.Select(o => o.ToPoint2D());
    }

    public static Vector3d ToVector3d(this DorvoTor.Geometry.Primitives.Vector2D vector)
    {
        return new (vector.X, vector.Y, 0);
    }

    public static DorvoTor.Geometry.Primitives.Polyline2D ToPolyline2D(this Polyline polyline)
    {
        return new DorvoTor.Geometry.Primitives.Polyline2D(polyline.Select(o => o.ToPoint2D()));
    }

    public static DorvoTor.Geometry.Primitives.Polyline3D ToPolyline3D(this Polyline polyline)
    {
        return new DorvoTor.Geometry.Primitives.Polyline3D(polyline.Select(o => o.ToPoint3D()));
    }

    /// <summary>
    /// Linear pieces keep only their end point and stay one straight span whatever their length;
    /// only curved pieces are densified. The result is flattened to X and Y.
    /// </summary>
    public static DorvoTor.Geometry.Primitives.Polyline2D ToPolyline2D_DensifyNonLinearSegments_Heavy(this Curve curve,
        double maxSegmentLength = 1)
    {
        var curves = curve.ExplodeCurve_Heavy();
        if (maxSegmentLength <= 0.0)
        {
            throw new InvalidDataException("Got maxSegmentLength <= 0");
        }

        if (curves == null || !curves.Any())
        {
            throw new InvalidDataException("Invalid curve");
        }

        // Each piece adds only its interior division points and its end, so the start of the first
        // piece is seeded here once.
        List<Point3d> points = new() { curves.First().PointAtStart };
        foreach (var c in curves)
        {
            points.AddRange(SegmentizeCurve(c, maxSegmentLength));
        }

        return new DorvoTor.Geometry.Primitives.Polyline2D(points.Select(o => new DorvoTor.Geometry.Primitives.Point2D(o.X, o.Y)));
    }

    /// <summary>
    /// Keeps the start of the first segment and the end of every segment, with no densifying, so an
    /// arc segment becomes a single chord. At least one segment is needed, because segments[0] is
    /// read before the loop.
    /// </summary>
    public static DorvoTor.Geometry.Primitives.Polyline2D ToPolyline2D_FromSegments(this Curve curve)
    {
        var segments = curve.DuplicateSegments();

        DorvoTor.Geometry.Primitives.Polyline2D pl = new();
        pl.Points.Add(segments[0].PointAtStart.ToPoint2D());
        foreach (var s in segments)
        {
            pl.Points.Add(s.PointAtEnd.ToPoint2D());
        }

        return pl;
    }

    /// <summary>
    /// Same steps as the 2D densify method, but Z is kept in the resulting points.
    /// </summary>
    public static DorvoTor.Geometry.Primitives.Polyline3D ToPolyline3D_DensifyNonLinearSegments_Heavy(this Curve curve,
        double maxSegmentLength = 1)
    {
        var curves = curve.ExplodeCurve_Heavy();
        if (maxSegmentLength <= 0.0)
        {
            throw new InvalidDataException("Got maxSegmentLength <= 0");
        }

        if (curves == null || !curves.Any())
        {
            throw new InvalidDataException("Got invalid curve");
        }

        List<Point3d> points = new() { curves.First().PointAtStart };
        foreach (var c in curves)
        {
            points.AddRange(SegmentizeCurve(c, maxSegmentLength));
        }

        return new DorvoTor.Geometry.Primitives.Polyline3D(points.Select(o => new DorvoTor.Geometry.Primitives.Point3D(o.X, o.Y, o.Z)));
    }

    /// <summary>
    /// For a curved piece of length 3.5 with maxSegmentLength 1, the division points lie at 1, 2
    /// and 3 along it. Its end is then appended, so the last span is 0.5 long.
    /// </summary>
    private static List<Point3d> SegmentizeCurve(Curve curve, double maxSegmentLength)
    {
        List<Point3d> points = new();
        if (!curve.IsLinear())
        {
            // includeEnds is false, so the piece's start is not repeated. If the division gives no
            // points, devPts is null and only the end is added.
            curve.DivideByLength(maxSegmentLength, false, out var devPts);
            if (devPts != null)
            {
                points.AddRange(devPts);
            }
        }

        //add end point
        points.Add(curve.PointAtEnd);
        return points;
    }

    public static IEnumerable<Geometry.Primitives.Polyline2D> ToPolylines2D(this IEnumerable<Polyline> polylines)
    {
        return polylines.Select(o => o.ToPolyline2D());
    }

    /// <summary>
    /// Every curve uses the default maxSegmentLength of 1.
    /// </summary>
    public static IEnumerable<Geometry.Primitives.Polyline2D> ToPolyline2D_DensifyNonLinearSegments_Heavy(
        this IEnumerable<Curve> curves)
    {
        return curves.Select(o => o.ToPolyline2D_DensifyNonLinearSegments_Heavy());
    }

    /// <summary>
    /// An unset Rhino point maps to Point2D.Invalid, so its invalid state carries over instead of
    /// its coordinates.
    /// </summary>
    public static DorvoTor.Geometry.Primitives.Point2D ToPoint2D(this Point3d pt) => pt.IsValid
        ? new DorvoTor.Geometry.Primitives.Point2D(pt.X, pt.Y)
        : DorvoTor.Geometry.Primitives.Point2D.Invalid;

    public static DorvoTor.Geometry.Primitives.Line2D ToLine2D(this Line line)
    {
        return new DorvoTor.Geometry.Primitives.Line2D(ToPoint2D(line.From), ToPoint2D(line.To));
    }

    public static Line ToLine(this DorvoTor.Geometry.Primitives.Line2D line)
    {
        return new Line(ToPoint3d(line.Start), ToPoint3d(line.End));
    }

    public static DorvoTor.Geometry.Primitives.Point3D ToPoint3D(this Point3d pt) => pt.IsValid
        ? new DorvoTor.Geometry.Primitives.Point3D(pt.X, pt.Y, pt.Z)
        : DorvoTor.Geometry.Primitives.Point3D.Invalid;

    /// <summary>
    /// Point3D.Invalid maps back to Point3d.Unset, so invalid points stay invalid through a round
    /// trip.
    /// </summary>
    public static Point3d ToPoint3d(this DorvoTor.Geometry.Primitives.Point3D pt) => pt.IsValid ? new Point3d(pt.X, pt.Y, pt.Z) : Point3d.Unset;

    /// <summary>
    /// Lifts the point onto the Z = 0 plane; an invalid 2D point becomes Point3d.Unset.
    /// </summary>
    public static Point3d ToPoint3d(this DorvoTor.Geometry.Primitives.Point2D pt) => pt.IsValid ? new Point3d(pt.X, pt.Y, 0) : Point3d.Unset;

    public static IEnumerable<DorvoTor.Geometry.Primitives.Point2D> ToPoints2D(this IEnumerable<Point3d> points)
    {
        return points.Select(o => o.ToPoint2D());
    }

    public static IEnumerable<Point3d> ToPoints3d(this IEnumerable<DorvoTor.Geometry.Primitives.Point2D> points)
    {
        return points.Select(o => o.ToPoint3d());
    }

    /// <summary>
    /// Z is dropped with no check, so a vertical vector such as (0,0,5) becomes (0,0).
    /// </summary>
    public static DorvoTor.Geometry.Primitives.Vector2D ToVector2D(this Vector3d vector)
    {
        return new DorvoTor.Geometry.Primitives.Vector2D(vector.X, vector.Y);
    }
}
