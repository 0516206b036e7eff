/*
 * Extension methods for Rhino polylines and polyline curves that turn them into dashes, offset
 * outlines, intersections, sub-paths, merged paths and text. Operations done with Clipper2 first
 * move the geometry into world XY with a plane-to-plane transform, run in 2D and map the resulting
 * closed paths back with the inverse transform. PolylineCurve helpers rebuild the curve from its
 * vertex list instead of editing it, so callers get new curves. Some Polyline helpers
 * (MakeClockwise, MakeCounterClockwise, RemoveColinearSegments) change the polyline passed in,
 * while the rest work on copies.
 */
using DorvoTor.Common;
using Clipper2Lib;
using DorvoTor.RhinoX.Converters;
using DorvoTor.Geometry.Primitives;
using DorvoTor.RhinoX.Salami;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace DorvoTor.RhinoX.Extensions
{
    public static class PolylineExtensions
    {
        /// <summary>
        /// Works in plan: the polyline and the test point both lose their Z before the 2D
        /// containment test.
        /// </summary>
        public static bool ContainsOrCoincides2D(this Polyline polyline, Point3d testPoint, double tolerance)
        {
            return GeometryConverters_RhinoDorvoTor.ToPolyline2D(polyline).ContainsOrCoincides(
                new Point2D(testPoint.X, testPoint.Y), tolerance);
        }

        /// <summary>
        /// Generates dashed pattern out of a continuous polyline
        /// </summary>
        public static List<Polyline> GetDashed(this Polyline polyline, double dashLength, double gapLength)
        {
            var dashedLines = new List<Polyline>();
            // Invalid or single-point input gives an empty list.
            if (!polyline.IsValid || polyline.Count < 2) return dashedLines;
            // A polyline shorter than one dash plus one gap gives no dashes at all.
            if (dashLength + gapLength > polyline.Length) return dashedLines;

            var plCurve = polyline.ToNurbsCurve();
            // Division parameters fall every dash+gap of arc length from the start, e.g. length
            // 10, dash 2, gap 1 gives parameters at lengths 0, 3, 6, 9.
            var periodParams = plCurve.DivideByLength(dashLength + gapLength, true);
            // Each period begins with its gap; its dash takes the rest of it
            var dashedCurveParams = periodParams
                .SelectMany((start, k) => k < periodParams.Length - 1 &&
                    plCurve.LengthParameter(k * (dashLength + gapLength) + gapLength, out var gapEnd)
                        ? new[] { start, gapEnd }
                        : new[] { start })
                .ToArray();

            // The flattened list alternates period start, gap end, next period start, so even
            // pairs are gaps and odd pairs are dashes; with the numbers above the dashes span
            // lengths 1–3, 4–6 and 7–9. No gap end is added after the last division parameter, so
            // nothing is dashed past it.
            for (int i = 0; i < dashedCurveParams.Length - 1; i++)
            {
                bool gap = i % 2 == 0;
                if (!gap)
                {
                    var start = dashedCurveParams[i];
                    var end = dashedCurveParams[i + 1];
                    var dom = new Interval(start, end);
                    var trimmedCurve = plCurve.Trim(dom);

                    dashedLines.Add(new Polyline(trimmedCurve.GetPoints()));
                }
            }

            return dashedLines;
        }

        /// <summary>
        /// Returns the longest segment of a polyline or Line.Unset if the polyline is made up of one
        /// point
        /// </summary>
        public static Line GetLongestSegment(this Polyline pl)
        {
            // The strict comparison keeps the first of equally long segments, and zero-length
            // segments never win, so a polyline made only of coincident points also returns
            // Line.Unset.
            Line longestSegment = Line.Unset;
            double maxSegmentLength = 0.0;
            foreach (Line segment in pl.GetSegments())
            {
                if (segment.Length > maxSegmentLength)
                {
                    longestSegment = segment;
                    maxSegmentLength = segment.Length;
                }
            }
            
            return longestSegment;
        }
        
        /// <summary>
        /// For a given polyline, return an array containing all of the segments
        /// </summary>
        public static Line[] GetSegments(this Polyline pl)
        {
            // SegmentCount is one less than the point count, so a single-point polyline gives an
            // empty array.
            var segments = new Line[pl.SegmentCount];
            for (int i = 0; i < pl.SegmentCount; i++)
            {
                segments[i] = pl.SegmentAt(i);
            }

            return segments;
        }

        /// <summary>
        /// Generates a dashed polyline with giver parameters
        /// </summary>
        public static List<Polyline> GetDashed(this Polyline polyline, Plane plane, double dashLength,
            double gapLength, double thickness)
        {
            var dashedPolylines = new List<Polyline>();
            // Each dash becomes a closed outline of half-width thickness: mitred corners and butt
            // ends, so the outline ends flush with the dash ends. One dash may yield several
            // polylines or none, depending on what Clipper returns.
            foreach (var dashedPolyline in GetDashed(polyline, dashLength, gapLength))
            {
                dashedPolylines.AddRange(dashedPolyline.Inflate(plane, thickness, JoinType.Miter, EndType.Butt));
            }

            return dashedPolylines;
        }

        public static double GetArea(this Polyline polyline)
        {
            return polyline.ToNurbsCurve().GetArea();
        }
        
        /// <summary>
        /// This method uses Clipper2Lib to perform an intersection between closed polylines. 
        /// </summary>
        public static Brep[]? IntersectionClipper(this Polyline polyline1, Polyline polyline2)
        {
            var curve1 = polyline1.ToNurbsCurve();
            var curve2 = polyline2.ToNurbsCurve();
            // Returns null instead of throwing when either input is open or non-planar.
            if (!polyline1.IsClosed || !polyline2.IsClosed || !curve1.IsPlanar() || !curve2.IsPlanar())
            {
                return null;
            }

            if (!curve1.IsCoplanar(curve2))
            {
                return null;
            }

            // Both curves are coplanar, so the first curve's plane maps both into world XY, where
            // Clipper's 2D boolean can work on X and Y alone.
            curve1.TryGetPlane(out var plane);
            var transformTo = Transform.PlaneToPlane(plane, Plane.WorldXY);
            var transformFrom = Transform.PlaneToPlane(Plane.WorldXY, plane);
            // Copies are transformed so the caller's polylines keep their positions.
            var planar1 = new Polyline(polyline1);
            var planar2 = new Polyline(polyline2);
            planar1.Transform(transformTo);
            planar2.Transform(transformTo);

            var pathsDOuter = new PathsD();
            var pathsDInner = new PathsD();
            pathsDOuter.Add(planar1.ToPathD());
            pathsDInner.Add(planar2.ToPathD());
            // Each intersection region comes back as a closed path that is mapped back onto the
            // original plane before planar Breps are built. Disjoint inputs give an empty path
            // set.
            var polys = new List<NurbsCurve>(Clipper.Intersect(pathsDOuter, pathsDInner, FillRule.NonZero)
                .Select(path => path.ToPolylineAndTransform(transformFrom).ToNurbsCurve()));
            return Brep.CreatePlanarBreps(polys, Constants.PRECISE_TOLERANCE);
        }

        public static List<Polyline> Inflate(this Polyline polyline, Plane plane,
            double distance, JoinType joinType, EndType endType, int precision = 2, int mitterLimit = 10)
        {
            // Both checks throw rather than return null, unlike the list overload below.
            if (!polyline.IsValid)
                throw new ArgumentException("Polyline was invalid");
            if (!plane.IsValid)
                throw new ArgumentException("Plane was invalid");

            // A zero distance returns the same polyline instance inside a new list, not a copy.
            if (distance == 0.0)
                return new List<Polyline> { polyline };

            var pl = new Polyline(polyline);
            var transformTo = Transform.PlaneToPlane(plane, Plane.WorldXY);
            var transformFrom = Transform.PlaneToPlane(Plane.WorldXY, plane);
            pl.Transform(transformTo);

            var path = new PathsD();
            path.Add(pl.ToPathD());
            // Clipper2 rounds PathsD coordinates to `precision` decimal places (2 by default) and
            // uses the miter limit only with JoinType.Miter. A negative distance shrinks closed
            // shapes.
            var pathsD = Clipper.InflatePaths(path, distance, joinType, endType, mitterLimit, precision);

            var polylines = new List<Polyline>();
            foreach (var pathD in pathsD)
            {
                var newPl = pathD.ToClosedPolyline();
                newPl.Transform(transformFrom);
                polylines.Add(newPl);
            }

            return polylines;
        }

        public static List<Polyline>? Inflate(this List<Polyline> polylines, Plane plane,
            double distance, JoinType joinType, EndType endType, int precision = 2, int mitterLimit = 10)
        {
            // Unlike the single-polyline overload, a zero distance or a null list yields null
            // rather than the input.
            if (distance == 0.0 || polylines == null)
                return null;

            // Works on duplicates so the caller's polylines are not moved into world XY.
            var plsCopy = polylines.DeepCopy();
            var transTo = Transform.PlaneToPlane(plane, Plane.WorldXY);
            var transFrom = Transform.PlaneToPlane(Plane.WorldXY, plane);
            plsCopy.ForEach(pl => pl.Transform(transTo));


            var paths = new PathsD();
            paths.AddRange(plsCopy.Select(o => o.ToPathD()));
            // All paths go to Clipper together, so overlapping offsets come back merged.
            var inflatedPaths = Clipper.InflatePaths(paths, distance, joinType, endType, mitterLimit, precision);

            return ToPolylineAndTransform(transFrom, inflatedPaths);
        }

        private static List<Polyline> ToPolylineAndTransform(Transform xform, PathsD pathsD)
        {
            var polylines = new List<Polyline>();
            foreach (PathD path in pathsD)
            {
                polylines.Add(path.ToPolylineAndTransform(xform));
            }

            return polylines;
        }

        private static Polyline ToPolylineAndTransform(this PathD pathD, Transform xform)
        {
            // Output paths are turned into closed polylines before the transform maps them back
            // onto the caller's plane.
            var polyline = pathD.ToClosedPolyline();
            polyline.Transform(xform);
            return polyline;
        }
        
        /// <summary>
        /// Makes sure polyline is closed
        /// </summary>
        public static Polyline MakeClosed(this Polyline polyline, double tolerance)
        {
            // Works on a PolylineCurve and returns the polyline read back from it after closing.
            var polyLineCurve = polyline.ToPolylineCurve();
            polyLineCurve.MakeClosed(tolerance);
            return polyLineCurve.ToPolyline();
        }
        
        /// <summary>
        /// Makes sure polyline is counter clockwise
        /// </summary>
        public static bool MakeCounterClockwise(this Polyline polyline, Plane plane)
        {
            var curve = polyline.ToPolylineCurve();
            // Returns false when the curve is invalid, open or non-planar, so false does not tell
            // "already counter-clockwise" apart from "could not check".
            if (!curve.IsValid || !curve.IsClosed || !curve.TryGetPlane(out _))
                return false;

            // Orientation is judged against the supplied plane, so the same loop can count as
            // clockwise for a plane with the opposite normal.
            var orientation = curve.ClosedCurveOrientation(plane);
            bool result = orientation == CurveOrientation.Clockwise;
            // True means the vertex order of the caller's polyline was reversed in place.
            if (result)
            {
                polyline.Reverse();
            }

            return result;
        }
        
        /// <summary>
        /// Makes sure polyline is clockwise.
        /// </summary>
        public static bool MakeClockwise(this Polyline polyline, Plane plane)
        {
            var curve = polyline.ToPolylineCurve();
            // Same guards as MakeCounterClockwise: false covers both "already clockwise" and
            // "could not check".
            if (!curve.IsValid || !curve.IsClosed || !curve.TryGetPlane(out _))
                return false;

            var orientation = curve.ClosedCurveOrientation(plane);
            // True means the caller's polyline was reversed in place.
            bool result = orientation == CurveOrientation.CounterClockwise;
            if (result)
            {
                polyline.Reverse();
            }

            return result;
        }
        
        public static void PutPointsToRhino(this Polyline polyline, string layersName)
        {
            // Each vertex is passed on with a name built from the given text and its index, e.g.
            // "Corners 0", "Corners 1".
            for (int i = 0; i < polyline.Count; i++)
            {
                Bakery.PutToRhino(polyline[i], $"{layersName} {i}");
            }
        }

        public static List<Polyline> DeepCopy(this List<Polyline> polylines)
        {
            var copies = new List<Polyline>();
            foreach (var polyline in polylines)
            {
                // Duplicate gives each copy its own point list, so editing a copy leaves the
                // source list's polylines alone.
                copies.Add(polyline.Duplicate());
            }

            return copies;
        }

        public static IEnumerable<Point3d> GetPoints(this PolylineCurve polyline)
        {
            // Lazy: the points are read from the curve when the sequence is enumerated, not when
            // this is called.
            return Enumerable.Range(0, polyline.PointCount).Select(i => polyline.Point(i));
        }

        public static IEnumerable<Point3d> GetPointsFrom(this PolylineCurve polyline, Point3d point)
        {
            // Point3d.Equals matches coordinates exactly, with no tolerance; if no vertex matches,
            // the sequence is empty.
            return polyline.GetPoints().SkipWhile(p => !p.Equals(point));
        }

        public static IEnumerable<Point3d> GetPointsBackwards(this PolylineCurve polyline)
        {
            // Index i maps to PointCount-1-i, so the last vertex comes first.
            return Enumerable.Range(0, polyline.PointCount).Select(i => polyline.Point(polyline.PointCount - 1 - i));
        }

        public static PolylineCurve ReversePolyline(this PolylineCurve polyline)
        {
            // Builds a new curve, leaving the original's direction unchanged.
            return new PolylineCurve(polyline.GetPointsBackwards().ToArray());
        }

        public static IEnumerable<DirectedSegment> GetDirectedSegments(this PolylineCurve polyline)
        {
            // A polyline curve has one span per straight segment, so span index i is the segment
            // from vertex i to vertex i+1.
            return Enumerable.Range(0, polyline.SpanCount).Select(i => new DirectedSegment(polyline, i));
        }

        public static IEnumerable<DirectedSegment> GetSegmentsFrom(this PolylineCurve polyline,
            DirectedSegment segment)
        {
            // Starts at the first segment equal to the given one and continues to the end. The
            // sequence is empty if none is equal.
            return polyline.GetDirectedSegments().SkipWhile(s => !s.Equals(segment));
        }

        public static IEnumerable<DirectedSegment> GetSegmentsBackwards(this PolylineCurve polyline)
        {
            // The segments belong to the reversed copy, so their indices count from the original's
            // last vertex.
            return polyline.ReversePolyline().GetDirectedSegments();
        }

        public static PolylineCurve Subdivide(this PolylineCurve polyline, Point3d point)
        {
            // The first segment passing within PRECISE_TOLERANCE squared of the point wins, so a
            // point on a shared vertex is matched to the earlier of the two segments.
            var index = Enumerable.Range(0, polyline.PointCount - 1)
                .Select(index => new LineCurve(polyline.Point(index), polyline.Point(index + 1)))
                .ToList()
                .FindIndex(line => line.ClosestPoint(point, out _, Math.Pow(Constants.PRECISE_TOLERANCE, 2)));
            
            if (index == -1)
            {
                throw new ApplicationException("Can only subdivide by a point on the polyline");
            }

            // Inserting after the segment's start vertex puts the point between that segment's
            // ends. A point already on a vertex is then caught by InsertPoint's duplicate check.
            return polyline.InsertPoint(index + 1, point);
        }

        public static PolylineCurve InsertPoint(this PolylineCurve polyline, int index, Point3d point)
        {
            // Splits the vertices at index, e.g. A,B,C with index 1 gives [A] and [B,C], and the
            // result is A,P,B,C.
            var pointsBefore = Enumerable.Range(0, index).Select(i => polyline.Point(i)).ToList();
            var pointsAfter = Enumerable.Range(index, polyline.PointCount - index).Select(i => polyline.Point(i)).ToList();
            // When the point is within PRECISE_TOLERANCE squared of either neighbouring vertex,
            // the same curve instance is returned unchanged. Index 0 has no point before it, so
            // this check is skipped.
            if (pointsBefore.Count > 0)
            {
                if (pointsBefore.Last().DistanceTo(point) < Math.Pow(Constants.PRECISE_TOLERANCE, 2) ||
                    pointsAfter.First().DistanceTo(point) < Math.Pow(Constants.PRECISE_TOLERANCE, 2))
                {
                    return polyline;
                }
            }
            
            var pointsAll = pointsBefore.Concat([point]).Concat(pointsAfter);
            
            return new PolylineCurve(pointsAll.ToArray());
        }

        public static PolylineCurve? SwapPoint(this PolylineCurve polyline, int index, Point3d point)
        {
            // An index past the last vertex gives null instead of throwing.
            if (index >= polyline.PointCount)
            {
                return null;
            }

            var points = new List<Point3d>();
            for (int i = 0; i < polyline.PointCount; i++)
            {
                if (i == index)
                {
                    points.Add(point);
                }
                else
                {
                    points.Add(polyline.Point(i));
                }
            }

            return new PolylineCurve(points);
        }

        public static PolylineCurve GetSubPolylineBetween(this PolylineCurve polyline,
            Point3d point1, Point3d point2)
        {
            // A curve of near-zero length gives an empty curve instead of a sub-path.
            if (polyline.GetLength() < Math.Pow(Constants.PRECISE_TOLERANCE, 2))
            {
                return new PolylineCurve();
            }
            var lines = Enumerable.Range(0, polyline.PointCount - 1)
                .Select(index => new LineCurve(polyline.Point(index), polyline.Point(index + 1)))
                .ToList();
            // Each point is matched to the first segment it lies within PRECISE_TOLERANCE of, a
            // looser test than the squared tolerance used by Subdivide.
            var index1 = lines.FindIndex(line => line.ClosestPoint(point1, out _, Constants.PRECISE_TOLERANCE));
            var index2 = lines.FindIndex(line => line.ClosestPoint(point2, out _, Constants.PRECISE_TOLERANCE));
            if (index1 == -1 || index2 == -1)
            {
                throw new ApplicationException("Both points need to lie on a polyline");
            }

            // Takes the vertices strictly between the two matched segments, walking backwards when
            // point1 lies later on the curve. For vertices V0–V4 with point1 on segment 1 and
            // point2 on segment 3 this is V2,V3; swapped it is V3,V2; both points on one segment
            // give none.
            var points = (index1 <= index2
                    ? Enumerable.Range(index1 + 1, index2 - index1)
                    : Enumerable.Range(index2 + 1, index1 - index2).Reverse())
                .Select(i => polyline.Point(i)).ToList();

            if (points.Count() > 0)
            {
                // An endpoint that sits on a vertex would otherwise appear twice, once as the
                // given point and once as that vertex.
                if (points[0].DistanceTo(point1) < Constants.PRECISE_TOLERANCE)
                {
                    points.RemoveAt(0);
                }
            }

            if (points.Count() > 0)
            {
                if (points[points.Count() - 1].DistanceTo(point2) < Constants.PRECISE_TOLERANCE)
                {
                    points.RemoveAt(points.Count() - 1);
                }
            }

            // The given points always bound the result, so it runs from point1 to point2 even when
            // both lie on one segment.
            return new PolylineCurve(
                (new List<Point3d>([point1]))
                .Concat(points)
                .Append(point2)
                .ToArray());
        }

        public static PolylineCurve GetPolyline(this List<DirectedSegment> segments)
        {
            if (segments.Count() == 0)
            {
                return new PolylineCurve();
            }

            // The segments are taken to join end to start. Only the first segment's start point is
            // used, so a gap between segments is bridged by a straight span.
            return new PolylineCurve(
                (new Point3d[] { segments[0].StartPoint })
                .Concat(segments.Select(segment => segment.EndPoint))
                .ToArray());
        }

        public static Point3d GetMidpoint(this LineCurve line)
        {
            var p1 = line.PointAtStart;
            var p2 = line.PointAtEnd;

            return new Point3d((p1.X + p2.X) / 2.0, (p1.Y + p2.Y) / 2.0, (p1.Z + p2.Z) / 2.0);
        }

        public static Point3d ClosestPointXY(this LineCurve line, Point3d point)
        {
            var start = line.PointAtStart;
            var end = line.PointAtEnd;

            // Near-vertical lines are handled separately because their slope would divide by zero;
            // the projection keeps the point's Y and takes the line's X.
            if (Math.Abs(end.X - start.X) < Constants.PRECISE_TOLERANCE)
            {
                return new Point3d(end.X, point.Y, 0.0);
            }
            else if (Math.Abs(end.Y - start.Y) < Constants.PRECISE_TOLERANCE)
            {
                return new Point3d(point.X, end.Y, 0.0);
            }
            else
            {
                // Intersects the line y = m·x + b with its perpendicular through the point (slope
                // -1/m). For a line from (0,0) to (2,2) and the point (2,0), m = 1, b = 0, k = -1,
                // which gives (1,1). The line is treated as infinite, so the result may lie beyond
                // the segment ends, and Z is always 0.
                var m = (end.Y - start.Y) / (end.X - start.X);
                var b = end.Y - m * end.X;
                var k = -1.0 / m;
                var nextX = ((point.Y - k * point.X - b) * -1.0) / (k - m);
                var nextY = (nextX * m) + b;
                return new Point3d(nextX, nextY, 0.0);
            }
        }

        public static DirectedSegment GetSegment(this PolylineCurve polyline, int index)
        {
            return new DirectedSegment(polyline, index);
        }

        public static PolylineCurve Union(this PolylineCurve polyline, PolylineCurve other)
        {
            // A single-point curve counts as empty: two of them give an empty curve, and one of
            // them gives the other curve back unchanged.
            if (polyline.PointCount == 1)
            {
                if (other.PointCount == 1)
                {
                    return new PolylineCurve();
                }

                return other;
            }
            else if (other.PointCount == 1)
            {
                return polyline;
            }

            // The second curve's points follow the first's. Cleanse then drops invalid points and
            // collapses the repeated point where the curves meet.
            return new PolylineCurve(polyline.GetPoints().Concat(other.GetPoints())).Cleanse();
        }

        public static PolylineCurve Cleanse(this PolylineCurve polyline)
        {
            // Invalid points are dropped first, so a curve made only of them becomes an empty
            // curve.
            var validPolylinePoints = polyline.GetPoints().Where(p => p.IsValid).ToList();
            if (validPolylinePoints.Count == 0)
            {
                return new PolylineCurve();
            }

            return new PolylineCurve(DeduplicatePointsForPolyline(validPolylinePoints));
        }

        private static List<Point3d> DeduplicatePointsForPolyline(List<Point3d> validPolylinePoints)
        {
            var points = new List<Point3d>();
            // A point is kept only when it differs from the one after it, and the last point is
            // always kept, so a run of duplicates collapses to its last member; e.g. A,A,B gives
            // A,B.
            for (int i = 0; i < validPolylinePoints.Count; i++)
            {
                var point = validPolylinePoints[i];
                if (i == validPolylinePoints.Count - 1)
                {
                    points.Add(point);
                    break;
                }

                var nextPoint = validPolylinePoints[i + 1];
                if (!point.IsDuplicate(nextPoint))
                {
                    points.Add(point);
                }
            }

            return points;
        }
        
        public static string ConvertPolylineToString(this Polyline polyline)
        {
            var polylineString = string.Empty;
            polylineString += "[";
            for (int i = 0; i < polyline.Count; i++)
            {
                Point3d pt = polyline[i];
                // Invariant formatting keeps '.' as the decimal separator whatever the culture,
                // and Z is left out, e.g. "[(0,0),(1,2.5)]". An empty polyline gives "[]".
                polylineString += FormattableString.Invariant($"({pt.X},{pt.Y})");
                if (i != polyline.Count - 1)
                {
                    polylineString += ",";
                }
            }
            polylineString += "]";

            return polylineString;
        } 
        
        public static double[][] ToArrayPt2D(this Polyline polyline)
        {
            var points = new double[polyline.Count][];

            for (int i = 0; i < polyline.Count; i++)
            {
                // Each vertex becomes its own two-element array [X, Y]; Z is dropped.
                points[i] = new double[2] { polyline[i].X, polyline[i].Y };
            }

            return points;
        }

        public static Polyline RemoveColinearSegments(this Polyline pl, double angleTolerance,
            bool includeSeam)
        {
            // Merges in place and returns the same instance, so the caller's polyline is changed
            // too.
            pl.MergeColinearSegments(angleTolerance, includeSeam);
            return pl;
        }

        /// <summary>
        /// Moves polyline by specific vector.
        /// </summary>
        public static Polyline MovePolylineByVector(this Polyline polyline, Vector3d transitionVector)
        {
            // Builds a new polyline and leaves the input where it was.
            var movedPl = new Polyline();
            for (int i = 0; i < polyline.Count; i++)
            {
                movedPl.Add(polyline[i] + transitionVector);
            }

            return movedPl;
        }

        /// <summary>
        /// Compare two polylines and returns if they are equal
        /// </summary>
        public static bool IsEqualTo(this Polyline a, Polyline b, double tolerance = .001)
        {
            // Polylines are compared vertex by vertex in order, so the same loop with reversed
            // direction or a different start vertex counts as unequal.
            if (a.Count != b.Count)
            {
                return false;
            }

            for (int i = 0; i < a.Count; i++)
            {
                var p1 = a[i];
                var p2 = b[i];
                
                // Each coordinate is checked on its own, so the tolerance bounds a box around each
                // vertex rather than a distance.
                if (Math.Abs(p1.X - p2.X) > tolerance)
                {
                    return false;
                }

                if (Math.Abs(p1.Y - p2.Y) > tolerance)
                {
                    return false;
                }

                if (Math.Abs(p1.Z - p2.Z) > tolerance)
                {
                    return false;
                }
            }

            return true;
        }
    } 
}
