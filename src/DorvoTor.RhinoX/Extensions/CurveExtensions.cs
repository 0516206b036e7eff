/*
 * Static extension helpers over RhinoCommon curves: they reproject control points, test for
 * intersection, overlap and containment, find closest points and distances, split curve networks
 * at crossings, trim curves against closed regions, turn curves into polylines, and analyse closed
 * regions for area, visual center and corner bisectors. Almost every intersection, containment and
 * join call uses Constants.PRECISE_TOLERANCE. The connectivity and simplify helpers use the looser
 * TOLERANCE_LOW_PRECISSION. ExplodeCurves first breaks curves into segments, then splits them at
 * self-intersections, then at crossings with each other. GetPoints supplies the vertices for
 * ToPolyline and ContainsOrIntersects, and ExplodeCurve_Heavy supplies the smooth pieces for
 * ToPolyline_Heavy. The class holds no state.
 */
using DorvoTor.Common;
using DorvoTor.Geometry.Converters;
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorvoTor.RhinoX.Extensions;

public static class CurveExtensions
{
    /// <summary>
    /// Only the control points are moved, each through the Point3d.Reproject extension, and each
    /// keeps its weight. The curve between them is rebuilt by the NURBS evaluation of the moved
    /// control polygon, so it is not a point-by-point reprojection of the curve itself.
    /// </summary>
    public static Curve Reproject(this Curve curve, ReprojectionDelegate reprojectionDelegate)
    {
        NurbsCurve crv = curve.ToNurbsCurve();
        for (int i = 0; i < crv.Points.Count; i++)
        {
            ControlPoint point = crv.Points[i];
            Point3d reprojectedPoint = point.Location.Reproject(reprojectionDelegate);
            crv.Points.SetPoint(i, reprojectedPoint, point.Weight);
        }
        return crv;
    }

    public static bool IsOverlapping(this Curve curve1, Curve curve2)
    {
        var intersections = Rhino.Geometry.Intersect.Intersection.CurveCurve(curve1, curve2, Constants.PRECISE_TOLERANCE, Constants.PRECISE_TOLERANCE);
        // Only overlap events count, so two curves that merely cross at a point return false.
        return intersections.Any(o => o.IsOverlap);
    }
    public static bool IsIntersecting(this Curve curve1, Curve curve2)
    {
        var intersections = Rhino.Geometry.Intersect.Intersection.CurveCurve(curve1, curve2, Constants.PRECISE_TOLERANCE, Constants.PRECISE_TOLERANCE);
        // Only point events count, so curves that share a stretch but never cross at a single
        // point return false.
        return intersections.Any(o => o.IsPoint);
    }
    public static bool IsIntersecting(this Curve curve1, IEnumerable<Curve> curves)
    {
        // Returns true as soon as any curve in the sequence has a point crossing with curve1, and
        // false for an empty sequence.
        return curves.Any(o => o.IsIntersecting(curve1));
    }
    public static bool IsIntersectingOrOverlapping(this Curve curve1, Curve curve2)
    {
        var intersections = Rhino.Geometry.Intersect.Intersection.CurveCurve(curve1, curve2, Constants.PRECISE_TOLERANCE, Constants.PRECISE_TOLERANCE);
        // Any event counts here, whether a point crossing or an overlap.
        return intersections.Count > 0;
    }
    public static bool IsIntersectingOrOverlapping(this Curve curve1, IEnumerable<Curve> curves)
    {
        foreach (var curve2 in curves)
        {
            if (curve1.IsIntersectingOrOverlapping(curve2))
                return true;
        }
        return false;
    }
    /// <summary>
    /// Checks run in order of cost and return at the first hit. First the base vertices are tested
    /// against the reference region, then the reference vertices against the base, and last a full
    /// curve-curve intersection. For example, a small square lying entirely inside the reference
    /// returns at its first vertex. A base circle that encloses the whole reference returns in the
    /// second loop. Two crossing curves whose vertices all lie outside each other are caught only
    /// by the intersection.
    /// </summary>
    public static bool ContainsOrIntersects(Curve referenceClosedCurve, Curve baseCurve)
    {
        // Missing input is reported as "no relation" rather than raising an error.
        if (baseCurve == null || referenceClosedCurve == null)
        {
            return false;
        }

        if (!referenceClosedCurve.IsClosed)
        {
            return false;
        }

        // These are segment start points plus the final end point, not a dense sampling. A base
        // curve bulging into the region between its vertices is caught only by the intersection
        // step.
        var basePts = baseCurve.GetPoints();
        var refrePts = referenceClosedCurve.GetPoints();

        foreach (var pt in basePts)
        {
            // Containment is evaluated in the WorldXY plane. A vertex lying on the reference
            // boundary (Coincident) counts the same as one inside it.
            if (referenceClosedCurve.Contains(pt, Plane.WorldXY, Constants.PRECISE_TOLERANCE) == PointContainment.Inside || referenceClosedCurve.Contains(pt, Plane.WorldXY, Constants.PRECISE_TOLERANCE) == PointContainment.Coincident)
            {
                return true;
            }
        }

        foreach (var pt in refrePts)
        {
            // Interior containment is asked only when the base curve is closed.
            if (baseCurve.IsClosed && baseCurve.Contains(pt, Plane.WorldXY, Constants.PRECISE_TOLERANCE) == PointContainment.Inside)
            {
                return true;
            }
            else if (baseCurve.Contains(pt, Plane.WorldXY, Constants.PRECISE_TOLERANCE) == PointContainment.Coincident)
            {
                return true;
            }
        }

        var intersections = Rhino.Geometry.Intersect.Intersection.CurveCurve(referenceClosedCurve, baseCurve, Constants.PRECISE_TOLERANCE, Constants.PRECISE_TOLERANCE);

        if (intersections.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only segment endpoints are kept, so arcs and free-form segments become straight chords. A
    /// closed single-segment curve such as a circle yields just two coincident points.
    /// </summary>
    public static Polyline ToPolyline(this Curve curve)
    {
        return new Polyline(curve.GetPoints());
    }
    /// <summary>
    /// Splits the curve at G-smooth discontinuities, then samples each non-linear piece at
    /// shortestSegmentLength steps; linear pieces (within linearTolerance) contribute only their
    /// end point. Example: a curved piece 10 units long with the default step of 3 adds interior
    /// points at 3, 6 and 9, then its end at 10, so the last span is only 1 unit.
    /// </summary>
    public static Polyline ToPolyline_Heavy(this Curve curve, double shortestSegmentLength = 3, double linearTolerance = 1)
    {
        Polyline polyline = new Polyline();

        List<Curve> curves = curve.ExplodeCurve_Heavy();

        // A curve with no explodable pieces gives an empty polyline rather than null.
        if (curves == null || !curves.Any()) return new Polyline();

        polyline.Add(curves.First().PointAtStart);

        foreach (Curve crv in curves)
        {
            if (!crv.IsLinear(linearTolerance))
            {
                crv.DivideByLength(shortestSegmentLength, false, out Point3d[] pts);

                if (pts != null)
                    polyline.AddRange(pts);
            }

            polyline.Add(crv.PointAtEnd);
        }

        return polyline;
    }

    /// <summary>
    /// Each curve is converted with the vertex-only ToPolyline, one polyline per input curve, in
    /// input order.
    /// </summary>
    public static List<Polyline> ToPolyline(this List<Curve> curves)
    {
        List<Polyline> output = new List<Polyline>();

        foreach (Curve c in curves)
        {
            output.Add(c.ToPolyline());
        }

        return output;
    }
    /// <summary>
    /// Each curve is duplicated, so editing the returned list or its curves leaves the inputs
    /// untouched.
    /// </summary>
    public static List<Curve> DeepCopy(this IEnumerable<Curve> curves)
    {
        List<Curve> output = new();
        foreach (Curve c in curves) output.Add(c.DuplicateCurve());

        return output;
    }
    /// <summary>
    /// PolylineCurve inputs are duplicated but returned typed as Curve.
    /// </summary>
    public static List<Curve> DeepCopy(this IEnumerable<PolylineCurve> curves)
    {
        List<Curve> output = new();
        foreach (Curve c in curves) output.Add(c.DuplicateCurve());

        return output;
    }
    /// <summary>
    /// Each Brep is duplicated, so the caller owns the copies outright.
    /// </summary>
    public static List<Brep> DeepCopy(this IEnumerable<Brep> breps)
    {
        List<Brep> output = new();
        foreach (Brep c in breps) output.Add(c.DuplicateBrep());

        return output;
    }

    /// <summary>
    /// Every curve is first broken into its segments, so polycurves are also split at their kinks.
    /// The segments are then split at their own point self-intersections, and the resulting pieces
    /// at every crossing with the other pieces.
    /// </summary>
    public static List<Curve> ExplodeCurves(this IEnumerable<Curve> network)
    {
        return ExplodeAtIntersections(ExplodeSelfIntersections(network.SelectMany(o => o.DuplicateSegments()).ToList()));
    }

    /// <summary>
    /// Same as ExplodeCurves but without the segment step, so polycurves stay whole except where
    /// they self-intersect or cross another curve.
    /// </summary>
    public static List<Curve> ExplodeCurvesAtIntersections(this IEnumerable<Curve> network)
    {
        return ExplodeAtIntersections(ExplodeSelfIntersections(network));
    }

    /// <summary>
    /// firstOrLast equal to 0 drops the first segment, and any other value drops the last. The rest
    /// are joined back with the precise tolerance and the first joined result is returned. Example:
    /// a four-segment polyline with firstOrLast 1 keeps segments 0 to 2 joined as one curve.
    /// </summary>
    public static Curve RemoveSegment(this Curve curve, int firstOrLast)
    {
        var segments = curve.DuplicateSegments().ToList();
        if (segments.Count == 1)
        {
            //Removing the only segment
            return null;
        }

        // Only the value 0 selects the start; 1, -1 or any other number selects the end.
        int i = (firstOrLast == 0) ? 0 : segments.Count - 1;

        segments.RemoveAt(i);

        return Curve.JoinCurves(segments, Constants.PRECISE_TOLERANCE).First();
    }

    /// <summary>
    /// When there is nothing to split, the original instance is returned inside a one-element
    /// array, not a copy.
    /// </summary>
    public static Curve[] ExplodeCurveWithCurves(this Curve curve, IEnumerable<Curve> exploders)
    {
        if (exploders == null) return new Curve[] { curve };
        var t = curve.CurveCurves(exploders);

        if (t == null || t.Count == 0) return new Curve[] { curve };

        // Parameters exactly equal to a domain end are dropped, so a crossing at an endpoint does
        // not produce a zero-length piece. The comparison is exact, with no tolerance.
        IEnumerable<double> finalts = t.Where(t => t != curve.Domain.Min && t != curve.Domain.Max);

        if (finalts == null || finalts.Any() == false) return new Curve[] { curve };

        return curve.Split(finalts);
    }

    /// <summary>
    /// Collects the parameter on curveToExplode (ParameterA) of every intersection event with every
    /// exploder. An overlap contributes only its ParameterA. Several exploders meeting at the same
    /// spot add repeated values, and no sorting or de-duplication is done.
    /// </summary>
    public static List<double> CurveCurves(this Curve curveToExplode, IEnumerable<Curve> exploders)
    {
        List<double> intervals = new List<double>();
        if (curveToExplode == null) return intervals;

        foreach (var exploder in exploders)
        {
            var intersections = Rhino.Geometry.Intersect.Intersection.CurveCurve(curveToExplode, exploder, Constants.PRECISE_TOLERANCE, Constants.PRECISE_TOLERANCE);

            foreach (var intersection in intersections)
            {
                intervals.Add(intersection.ParameterA);
            }
        }
        return intervals;
    }


    public static Point3d GetMidPoint(this Curve c)
    {
        // Normalized length 0.5 is the half-arc-length point, which on an unevenly parameterized
        // curve differs from the domain midpoint.
        return c.PointAtNormalizedLength(.5);
    }

    public static Vector3d GetTangentAtPt(this Curve c, Point3d pt)
    {
        // The tangent is taken at the parameter of the curve point closest to pt, so pt itself
        // need not lie on the curve.
        return c.TangentAt(c.GetClosestPointParam(pt));
    }

    public static List<Point3d> PointsAt(this Curve c, IEnumerable<double> ts)
    {
        // Evaluates the points in the order and count of ts, duplicates included.
        return ts.Select(t => c.PointAt(t)).ToList();
    }
    public static List<Point3d> GetSegmentMidPoints(this Curve c)
    {
        // One length-midpoint per segment, in segment order.
        return c.DuplicateSegments().Select(o => o.GetMidPoint()).ToList();
    }

    /// <summary>
    /// An end counts as connected when it lies strictly within PRECISE_TOLERANCE of any network
    /// curve. If the network contains the curve itself, both ends always report connected.
    /// AnalyzeConnectedSides asks the same question with the looser TOLERANCE_LOW_PRECISSION and an
    /// inclusive comparison.
    /// </summary>
    public static CurveEnd GetConnectivity(this Curve curve, IEnumerable<Curve> surroundingNetwork)
    {
        var startConnected = surroundingNetwork.Any(o => o.GetClosestDistance(curve.PointAtStart) < Constants.PRECISE_TOLERANCE);
        var endConnected = surroundingNetwork.Any(o => o.GetClosestDistance(curve.PointAtEnd) < Constants.PRECISE_TOLERANCE);

        if (endConnected && startConnected)
        {
            return CurveEnd.Both;
        }
        else if (endConnected && startConnected == false)
        {
            return CurveEnd.End;
        }
        else if (endConnected == false && startConnected == true)
        {
            return CurveEnd.Start;
        }
        else
        {
            return Rhino.Geometry.CurveEnd.None;
        }
    }

    /// <summary>
    /// Every curve is intersected with every other curve, so the work grows with the square of the
    /// count. Unlike ExplodeCurveWithCurves, endpoint parameters are not filtered before splitting.
    /// </summary>
    private static List<Curve> ExplodeAtIntersections(IEnumerable<Curve> selfIntersectionFree)
    {
        return selfIntersectionFree.SelectMany((curve, i) =>
        {
            // A fresh copy of the whole list is made for each curve so that removing index i
            // excludes only the curve itself from its own tests.
            var otherCurves = new List<Curve>(selfIntersectionFree);
            otherCurves.RemoveAt(i);

            var ts = otherCurves.SelectMany(otherCurve => Rhino.Geometry.Intersect.Intersection.CurveCurve(curve, otherCurve, Constants.PRECISE_TOLERANCE, Constants.PRECISE_TOLERANCE).Select(o => o.ParameterA));

            if (ts.Any() == false)
            {
                return new Curve[] { curve };
            }
            return curve.Split(ts);
        }).ToList();
    }

    /// <summary>
    /// The input is expected to be single segments. Each curve is split only at point
    /// self-intersections, and curves without any self-intersection event pass through unchanged.
    /// </summary>
    private static List<Curve> ExplodeSelfIntersections(IEnumerable<Curve> segmetns)
    {
        return segmetns.SelectMany(curve =>
        {
            var selfIntersection = Rhino.Geometry.Intersect.Intersection.CurveSelf(curve, Constants.PRECISE_TOLERANCE);
            if (selfIntersection.Any() == false)
            {
                return new Curve[] { curve };
            }

            // Overlap events from CurveSelf are excluded from the split parameters.
            var ts = selfIntersection.Where(intersection => intersection.IsPoint)
            .Select(intersection => intersection.ParameterA);

            return curve.Split(ts);
        }).ToList();
    }

    /// <summary>
    /// Builds one bisector line per corner of a closed polygon, in segment order, wrapping the last
    /// segment round to the first. The segments must join into a PolylineCurve, or the cast throws.
    /// Example: a right-angle corner at the origin with v0 (1,0) and v1 (0,1) gives the ends
    /// (6000,0) and (0,6000) and the midpoint (3000,3000). The corner is then moved to
    /// (-3000,-3000), so the output line runs from (-3000,-3000) to (3000,3000), centred on the
    /// corner along the bisector.
    /// </summary>
    public static List<Curve> PolygonCenterCurve(this Curve curve)
    {
        if (curve.IsClosed == false)
        {
            // Failure is logged to the Rhino command line and reported as null, not thrown.
            RhinoApp.WriteLine($"PolygonCenterCurve input curve is not closed");
            return null;
        }

        var segs = curve.DuplicateSegments();

        if (segs.Length < 3)
        {
            RhinoApp.WriteLine($"Too few segments of the curve for center curve");
            return null;
        }

        List<Curve> output = new();

        for (int i = 0; i < segs.Length; i++)
        {
            int endingIndex = i + 1;
            if (i == segs.Length - 1) endingIndex = 0;

            Curve crv0 = segs[i];
            Curve crv1 = segs[endingIndex];

            // Vertex 1 of the joined two-segment polyline is the shared corner.
            var jointPoint = ((PolylineCurve)Curve.JoinCurves(new List<Curve>() { crv0, crv1 }, Constants.PRECISE_TOLERANCE)[0]).Point(1);

            // v0 points from the corner back along the incoming segment, and v1 points from the
            // corner along the outgoing one.
            Vector3d v0 = crv0.PointAtStart - crv0.PointAtEnd;
            Vector3d v1 = crv1.PointAtEnd - crv1.PointAtStart;

            v0.Unitize(); v1.Unitize();

            int len = 6000;
            var line = new Line(jointPoint + v0 * len, jointPoint + v1 * len);
            // The midpoint of the line joining the two points at distance 6000 lies on the angle
            // bisector.
            var seceondEnd = line.ToNurbsCurve().GetMidPoint();

            // The corner point is mirrored to the far side of itself by the corner-to-midpoint
            // distance, so the resulting line extends equally on both sides of the corner.
            jointPoint += new Vector3d(jointPoint - seceondEnd);
            var crv = new Line(jointPoint, seceondEnd).ToNurbsCurve();


            output.Add(crv);
        }

        return output;
    }

    public static Point3d GetClosestPoint(this Curve curve, Point3d point)
    {
        // Point3d.Unset signals that ClosestPoint failed.
        if (curve.ClosestPoint(point, out var t0)) return curve.PointAt(t0);
        else return Point3d.Unset;
    }

    /// <summary>
    /// Picks the nearest of the per-curve closest points. An empty sequence falls back to the
    /// default tuple and returns Point3d.Unset.
    /// </summary>
    public static Point3d GetClosestPoint(this Point3d searchPoint, IEnumerable<Curve> curves)
    {
        return curves
            .Select(o => o.GetClosestPoint(searchPoint))
            .Select(o => (distance: o.DistanceTo(searchPoint), point: o))
            .OrderBy(o => o.distance).FirstOrDefault((distance: double.MaxValue, point: Point3d.Unset)).point;
    }

    /// <summary>
    /// The success flag of ClosestPoint is ignored. The strict comparison keeps the first curve on
    /// ties, and an empty sequence returns Point3d.Unset.
    /// </summary>
    public static Point3d ClosestPoint(this IEnumerable<Curve> curves, Point3d point)
    {
        Point3d closestPoint = Point3d.Unset;
        double closestDist = Double.MaxValue;

        foreach (Curve crv in curves)
        {
            crv.ClosestPoint(point, out double t0);
            Point3d curvePt = crv.PointAt(t0);

            double dist = curvePt.DistanceTo(point);
            if (dist < closestDist)
            {
                closestDist = dist;
                closestPoint = curvePt;
            }
        }
        return closestPoint;
    }

    /// <summary>
    /// Returns -1 for a null curve, so callers must distinguish that from a real distance of zero
    /// or more.
    /// </summary>
    public static double ClosestDistance(Point3d myPoint, Curve myCurve)
    {
        if (myCurve == null)
            return -1;

        myCurve.ClosestPoint(myPoint, out double t);
        Point3d pt = myCurve.PointAt(t);
        return pt.DistanceTo(myPoint);
    }

    /// <summary>
    /// An empty sequence returns Double.MaxValue.
    /// </summary>
    public static double GetClosestDistance(this IEnumerable<Curve> curves, Point3d point)
    {
        var minDistance = Double.MaxValue;

        foreach (var curve in curves)
        {
            var d = curve.GetClosestDistance(point);
            if (d < minDistance)
                minDistance = d;
        }

        return minDistance;
    }

    public static double GetClosestDistance(this Curve c, Curve curve)
    {
        // A failed measurement throws rather than returning a sentinel, unlike the point-based
        // overloads.
        if (c.ClosestPoints(curve, out var pt1, out var pt2) == false)
        {
            throw new Exception("Measuring distance between curves failed");
        }
        return pt1.DistanceTo(pt2);
    }

    public static double GetClosestDistance(this Curve c, Point3d searchPoint)
    {
        // Goes through GetClosestPoint, so a failed lookup measures the distance to Point3d.Unset.
        return c.GetClosestPoint(searchPoint).DistanceTo(searchPoint);
    }

    public static double GetClosestPointParam(this Curve c, Point3d pt)
    {
        c.ClosestPoint(pt, out var t);
        return t;
    }

    public static double GetClosestPointDistance(this Curve c, IEnumerable<Point3d> searchPoints)
    {
        // -1 marks empty input or a null curve. Count() enumerates the sequence once before the
        // distances enumerate it again.
        if (searchPoints.Count() == 0 || c == null)
        {
            return -1;
        }

        return searchPoints.Select(o => c.GetClosestDistance(o)).OrderBy(o => o).First();
    }

    /// <summary>
    /// Returns the search point itself that lies nearest the curve, not a point on the curve.
    /// Returns Unset on empty input or a null curve.
    /// </summary>
    public static Point3d GetClosestPoint(this Curve c, IEnumerable<Point3d> searchPoints)
    {
        if (searchPoints.Count() == 0 || c == null)
        {
            return Point3d.Unset;
        }

        return searchPoints.OrderBy(o => c.GetClosestDistance(o)).First();
    }

    public static bool IsCoplanar(this Curve c1, Curve c2)
    {
        if (!c1.IsPlanar() || !c2.IsPlanar())
            return false;

        c1.TryGetPlane(out Plane p1);
        c2.TryGetPlane(out Plane p2);

        // IsParallelTo returns 1 or -1 for parallel or antiparallel normals and 0 otherwise, so
        // opposite-facing planes still qualify.
        var isParallel = p1.Normal.IsParallelTo(p2.Normal) != 0;

        // Plane.DistanceTo is signed, hence the absolute value. Parallel planes are coplanar only
        // if p2's origin lies on p1.
        var isCoPlanar = Math.Abs(p1.DistanceTo(p2.Origin)) < Constants.PRECISE_TOLERANCE;

        return isParallel && isCoPlanar;
    }

    public static Curve GetExtended(this Curve curve, CurveEnd end, double distance, CurveExtensionStyle style)
    {
        // Closed curves cannot be extended and come back as the same instance.
        if (curve.IsClosed) return curve;

        var c = curve.Extend(end, distance, style);

        // When Extend fails, the input instance is returned. A caller can tell whether an
        // extension happened only by comparing references.
        if (c != null) return c;

        return curve;
    }

    public static int GetClosestCurveIndex(this Point3d searchPoint, IEnumerable<Curve> curves, double maxDistance = double.MaxValue)
    {
        // The index is attached before filtering, so it is the position in the original sequence.
        // Ties keep the lowest index. Example: distances 5, 2 and 8 with maxDistance 3 give index
        // 1, while maxDistance 1 gives -1.
        var cls = curves
            .Select(curve => curve.GetClosestPoint(searchPoint))
            .Select(point => point.DistanceTo(searchPoint))
            .Select((distance, index) => new { distance, index })
            .Where(item => item.distance <= maxDistance)
            .OrderBy(item => item.distance)
            .FirstOrDefault();

        if (cls == null)
        {
            return -1;
        }

        return cls.index;
    }

    /// <summary>
    /// Joins the curves, simplifies each joined result with the low-precision distance tolerance
    /// and a 0.1 angle tolerance, keeps a result unchanged where Simplify returns null, and then
    /// breaks everything into single segments.
    /// </summary>
    public static List<Curve> SimplifyAndSegmentize(this IEnumerable<Curve> curves)
    {
        if (curves == null) return null;

        var joined = Curve.JoinCurves(curves, Constants.PRECISE_TOLERANCE);
        return joined
            .Select(o => o.Simplify(CurveSimplifyOptions.All, Constants.TOLERANCE_LOW_PRECISSION, 0.1) ?? o)
            .SelectMany(o => o.DuplicateSegments())
            .ToList();
    }

    /// <summary>
    /// Same pipeline as the Curve overload, for NurbsCurve inputs.
    /// </summary>
    public static List<Curve> SimplifyAndSegmentize(this IEnumerable<NurbsCurve> curves)
    {
        if (curves == null) return null;

        var joined = Curve.JoinCurves(curves, Constants.PRECISE_TOLERANCE);
        return joined
            .Select(o => o.Simplify(CurveSimplifyOptions.All, Constants.TOLERANCE_LOW_PRECISSION, 0.1) ?? o)
            .SelectMany(o => o.DuplicateSegments())
            .ToList();
    }

    public static Curve SimplifyColeanerSegments(this Curve c)
    {
        // Uses tighter tolerances than SimplifyAndSegmentize, and falls back to the input instance
        // when Simplify returns null.
        return c.Simplify(CurveSimplifyOptions.All, Constants.PRECISE_TOLERANCE, 0.001) ?? c;
    }

    /// <summary>
    /// Returns each segment's start plus the last segment's end, so a closed curve repeats its
    /// first point at the end. Example: a closed triangle gives 4 points. At least one segment is
    /// required, because the last-end lookup indexes the final element.
    /// </summary>
    public static List<Point3d> GetPoints(this Curve c)
    {
        List<Point3d> output = new();
        var curves = c.DuplicateSegments();
        for (int i = 0; i < curves.Length; i++)
        {
            var currentCurve = curves[i];
            output.Add(currentCurve.PointAtStart);
        }
        output.Add(curves[curves.Length - 1].PointAtEnd);
        return output;
    }

    public static Vector3d ToVector3d(this Curve c)
    {
        // The chord from start to end, which is the zero vector for a closed curve.
        return c.PointAtEnd - c.PointAtStart;
    }

    /// <summary>
    /// Mutates the curve in place so that its domain spans exactly its length.
    /// </summary>
    public static void Reparametrize(this Curve c)
    {
        c.Domain = new Interval(0, c.GetLength());
    }

    /// <summary>
    /// Mutates the curve in place to the unit domain.
    /// </summary>
    public static void Normalize(this Curve c)
    {
        c.Domain = new Interval(0, 1);
    }

    /// <summary>
    /// Only closed, planar curves
    /// </summary>
    public static Point3d? GetVisualCenter(this Curve region, int searchDensity = 15)
    {
        // Open or non-planar input returns null instead of a point.
        if (!region.IsClosed) return null;

        if (!region.IsPlanar()) return null;

        // The curve is duplicated before reversing, so the caller's curve keeps its direction.
        if (region.ClosedCurveOrientation() == CurveOrientation.Clockwise)
        {
            region = region.DuplicateCurve();
            region.Reverse();
        }

        region.TryGetPlane(out var plane);

        Transform xF = Transform.PlaneToPlane(Plane.WorldXY, plane);

        // The box is measured in plane coordinates and then mapped into world space by xF, giving
        // a bounding box aligned to the curve's plane.
        BoundingBox boundingBox = region.GetBoundingBox(plane);

        Box box = new Box(boundingBox);
        box.Transform(xF);

        double xLen = box.X.Length;
        double yLen = box.Y.Length;

        // Select maximum x or y bounds to divide
        double intLen = xLen > yLen ? xLen / searchDensity : yLen / searchDensity;

        // Calculate number of divisions
        int xDivCount = (int)System.Math.Floor(xLen / intLen);
        // Example: xLen 30, yLen 12 and density 15 give intLen 2, so there are 15 columns and 6
        // rows of samples.
        int yDivCount = (int)System.Math.Floor(yLen / intLen);

        var xVec = box.Plane.XAxis * intLen;
        var yVec = box.Plane.YAxis * intLen;

        // The first sample sits at the centre of the cell at corner 0, and the others step by
        // whole cells from there.
        Point3d ptt = box.GetCorners()[0] + xVec / 2 + yVec / 2;

        Point3d farthestPoint = new();
        double maxDistance = 0;
        for (int i = 0; i < xDivCount; i++)
        {
            for (int j = 0; j < yDivCount; j++)
            {
                var registerPt = ptt + xVec * i + yVec * j;

                // Only strictly interior samples are scored, so points on the boundary are
                // skipped.
                if (region.Contains(registerPt, plane, Constants.PRECISE_TOLERANCE) == PointContainment.Inside)
                {
                    region.ClosestPoint(registerPt, out double t);
                    // The score is the distance to the nearest boundary point, and the sample
                    // farthest from the boundary wins.
                    double distance = region.PointAt(t).DistanceTo(registerPt);
                    if (distance > maxDistance)
                    {
                        maxDistance = distance;
                        farthestPoint = registerPt;
                    }
                }
            }
        }

        var boundingBoxCenter = box.Center;
        // The box centre is tested with the looser tolerance and wins ties with the grid (>=). If
        // no grid sample was inside, maxDistance is still 0, so an interior centre is always
        // taken; otherwise the initial default point is returned.
        if (region.Contains(boundingBoxCenter, plane, Constants.TOLERANCE_LOW_PRECISSION) == PointContainment.Inside)
        {
            region.ClosestPoint(boundingBoxCenter, out double t);
            var distanceFromCurve = region.PointAt(t).DistanceTo(boundingBoxCenter);
            if (distanceFromCurve >= maxDistance)
            {
                farthestPoint = boundingBoxCenter;
            }
        }
        return farthestPoint;
    }

    /// <summary>
    /// Each end is tested with IsConnected, and the two results are mapped onto the CurveEnd
    /// values.
    /// </summary>
    public static CurveEnd AnalyzeConnectedSides(this Curve curve, IEnumerable<Curve> network)
    {
        bool end0 = curve.PointAtStart.IsConnected(network);
        bool end1 = curve.PointAtEnd.IsConnected(network);

        if (end0 && !end1) return CurveEnd.Start;
        else if (end1 && !end0) return CurveEnd.End;
        else if (!end1 && !end0) return CurveEnd.None;
        else return CurveEnd.Both;
    }

    /// <summary>
    /// Connected means the nearest point on any network curve is within TOLERANCE_LOW_PRECISSION,
    /// inclusive.
    /// </summary>
    static bool IsConnected(this Point3d testPt, IEnumerable<Curve> curves)
    {
        double tolerance = Constants.TOLERANCE_LOW_PRECISSION;

        var p = testPt.GetClosestPoint(curves);
        if (p.DistanceTo(testPt) <= tolerance) return true;

        return false;
    }

    public static double GetArea(this Curve curve)
    {
        // Returns -1 for open or invalid curves, since area is defined only for closed regions.
        if (curve.IsClosed == false || curve.IsValid == false)
        {
            return -1;
        }
        AreaMassProperties areaMassProperties = AreaMassProperties.Compute(curve);
        return areaMassProperties.Area;
    }

    /// <summary>
    /// Trims each curve in turn and concatenates the kept pieces, skipping null results.
    /// </summary>
    public static List<Curve> Trim(this IEnumerable<Curve> curves, IEnumerable<Curve> trimmers, TrimStyle style)
    {
        List<Curve> output = new();

        foreach (Curve c in curves)
        {
            var trimmed = c.Trim(trimmers, style);
            if (trimmed != null)
                output.AddRange(trimmed);
        }

        return output;
    }

    public static List<Curve> Trim(this Curve curve, Curve trimmer, TrimStyle style)
    {
        // Wraps the single trimmer in an array and delegates to the list overload.
        return curve.Trim(new Curve[] { trimmer }, style);
    }

    /// <summary>
    /// Splits the curve at point crossings with the closed trimmers, then classifies each piece by
    /// whether its length midpoint lies on a planar region built from the trimmers. Example: a line
    /// crossing a square gives three pieces. TrimOutside keeps the middle piece, and TrimInside
    /// keeps the two outer ones.
    /// </summary>
    public static List<Curve> Trim(this Curve curve, IEnumerable<Curve> trimmers, TrimStyle style)
    {
        if (trimmers == null || !trimmers.Any())
        {
            // With no trimmers, the list holds the input instance itself, whereas the no-crossing
            // case below holds a duplicate.
            return new() { curve };
        }

        var ts = new List<double>();

        foreach (var trimmer in trimmers)
        {
            if (!trimmer.IsValid || !trimmer.IsClosed)
            {
                // Validation happens inside the loop, so one bad trimmer aborts the whole call
                // even after earlier trimmers were processed.
                throw new Exception("All trimmers must be valid, closed curves");
            }

            var intersections = Rhino.Geometry.Intersect.Intersection.CurveCurve(curve, trimmer, Constants.PRECISE_TOLERANCE, Constants.PRECISE_TOLERANCE);

            foreach (var intersection in intersections)
            {
                if (intersection.IsPoint)
                {
                    ts.Add(intersection.ParameterA);
                }
            }
        }

        var curveSplits = ts.Any() ? curve.Split(ts) : new[] { curve.DuplicateCurve() };

        List<Curve> output = new();

        var trimmerBreps = Brep.CreatePlanarBreps(trimmers, Constants.PRECISE_TOLERANCE);

        foreach (Curve split in curveSplits)
        {
            // A piece counts as inside when its midpoint lies within PRECISE_TOLERANCE of any
            // trimmer region.
            var isTrim = trimmerBreps.Any(trimmer => trimmer.GetDistanceTo(split.GetMidPoint()) <= Constants.PRECISE_TOLERANCE);
            if (isTrim && style == TrimStyle.TrimOutside) output.Add(split);
            else if (isTrim == false && style == TrimStyle.TrimInside) output.Add(split);
        }

        return output;
    }

    /// <summary>
    /// Corners 0, 1 and 2 of the plane-aligned box span its bottom face. The rectangle uses corner
    /// 0 as origin and corner 2 as the opposite corner.
    /// </summary>
    public static Rectangle3d GetBoundingRectangle(this Curve curve, Plane plane)
    {
        curve.GetBoundingBox(plane, out Box boundingBox);
        var corners = boundingBox.GetCorners();

        var newPlane = new Plane(corners[0], corners[1], corners[2]);

        if (newPlane == Plane.Unset) return Rectangle3d.Unset;

        return new Rectangle3d(newPlane, corners[0], corners[2]);
    }

    /// <summary>
    /// Keeps orderedList sorted from longest to shortest by inserting before the first strictly
    /// shorter curve. Example: lengths 10, 7 and 3 with a new 7 give 10, 7, 7, 3. Null or invalid
    /// curves and a null list are ignored.
    /// </summary>
    public static void InsertInCurvesOrderedByLengthList(this Curve curve, List<Curve> orderedList)
    {
        if (curve == null || curve.IsValid == false || orderedList == null) return;

        int index = orderedList.FindIndex(item => item.GetLength() < curve.GetLength());

        if (index == -1)
        {
            orderedList.Add(curve);
        }
        else
        {
            orderedList.Insert(index, curve);
        }
    }

    /// <summary>
    /// The side surface comes from extruding the curve along vector. Optional caps are planar
    /// regions built from the base curve and from a translated, reversed copy of it. The caps are
    /// appended as separate faces, not joined.
    /// </summary>
    public static Brep Extrude(this Curve curve, Vector3d vector, bool capBoottom = false, bool capTop = false)
    {
        var extrusion = Surface.CreateExtrusion(curve, vector).ToBrep();

        if (capBoottom)
        {
            var bottomBreps = Brep.CreatePlanarBreps(curve, Constants.TOLERANCE_MID);
            foreach (var bottom in bottomBreps)
            {
                // The bottom cap is flipped before appending, while the top cap takes its
                // orientation from the reversed copy.
                bottom.Flip();
                extrusion.Append(bottom);
            }
        }
        if (capTop)
        {
            var topCurve = curve.DuplicateCurve();
            topCurve.Translate(vector);
            topCurve.Reverse();

            var brep = Brep.CreatePlanarBreps(topCurve, Constants.TOLERANCE_MID);
            foreach (var bre in brep)
                extrusion.Append(bre);
        }

        return extrusion;
    }

    /// <summary>
    /// In Trim, TrimOutside keeps the pieces lying on the trimmer regions and TrimInside keeps the
    /// pieces off them.
    /// </summary>
    public enum TrimStyle
    {
        /// <summary>
        /// Trim the inside
        /// </summary>
        TrimInside,
        /// <summary>
        /// Trim the outside
        /// </summary>
        TrimOutside,
    }

    /// <summary>
    /// Walks the domain from T0, cutting at each G-smooth discontinuity that GetNextDiscontinuity
    /// reports. The numbers 1 and PRECISE_TOLERANCE are passed as its tolerances.
    /// </summary>
    public static List<Curve> ExplodeCurve_Heavy(this Curve curve)
    {
        List<Curve> output = new List<Curve>();

        var end = curve.Domain.T1;
        var first = curve.Domain.T0;

        while (curve.GetNextDiscontinuity(Continuity.Gsmooth_continuous, first, end, 1, Constants.PRECISE_TOLERANCE, out var next))
        {
            // A null trim, such as one over a degenerate range, is skipped rather than added.
            var c = curve.Trim(first, next);
            if (c != null) output.Add(c);

            // Each break becomes the start of the next search, so the pieces follow each other in
            // domain order without gaps.
            first = next;
        }

        // Adds the trailing piece after the last break. A smooth curve with no breaks yields one
        // piece covering the whole domain.
        if (first != end)
        {
            var c = curve.Trim(first, end);
            if (c != null) output.Add(c);
        }

        return output;
    }
}
