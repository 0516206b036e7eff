using Newtonsoft.Json;
using DorvoTor.Collections;
using DorvoTor.Common;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Converters.JsonNewtonsoft;
using DorvoTor.Geometry.Intersect;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DorvoTor.Geometry.Primitives
{
    /// <summary>
    /// 2D polyline
    /// </summary>
    [JsonConverter(typeof(Polyline2DJsonConverter))]
    public class Polyline2D : ITransformable<Polyline2D>, IDeepCopyable<Polyline2D>, IReprojectable<Polyline2D>, IBoundingBox
    {
        /// <summary>
        /// List of points forming polyline it is explicitly closed if the first point is equal to the last
        /// </summary>
        public List<Point2D> Points { get; set; }

        /// <summary>
        /// Is polyline closed?
        /// </summary>
        public bool IsClosed => GetIsClosed();

        /// <summary>
        /// Start point
        /// </summary>
        public Point2D Start => Points[0];

        /// <summary>
        /// End point
        /// </summary>
        public Point2D End => Points[Points.Count - 1];

        /// <summary>
        /// Check object validity
        /// </summary>
        public bool IsValid
        {
            // Rules: at least 2 points, no NaN, and no consecutive duplicates under Point2D ==. A
            // closed polyline also needs at least 4 points, so a triangle is A,B,C,A, while A,B,A
            // is rejected.
            get
            {
                if (Points.Count < 2)
                    return false;

                // The count check above guarantees Points[0] exists. HasInvalidPoints starts at
                // index 1 because index 0 is checked here.
                if (!Points[0].IsValid)
                    return false;

                if (HasInvalidPoints())
                    return false;

                if (HasDuplicates())
                    return false;

                if (Points.Count < 4 && IsClosed)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Returns true if polyline has indalid points
        /// </summary>
        /// <returns></returns>
        public bool HasInvalidPoints()
        {
            for (int i = 1; i < Points.Count; i++)
                if (!Points[i].IsValid)
                    return true;
            return false;    
        }

        /// <summary>
        /// Returns true if polyline has any 2 consequent duplicate points
        /// </summary>
        /// <returns></returns>
        public bool HasDuplicates()
        {
            // Only neighbours are compared, so the repeated closing point of a closed polyline
            // does not count as a duplicate.
            for (int i = 1; i < Points.Count; i++)
                if (Points[i] == Points[i - 1])
                    return true;
            return false;
        }

        /// <summary>
        /// Tolerance for closure test
        /// </summary>
        private double _toleranceForClosureTest { get; } = 0.00001;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="points"></param>
        public Polyline2D(IEnumerable<Point2D> points)
        {
            // Copies the sequence into a new list; later changes to the source do not reach this
            // polyline.
            Points = points.ToList();
        }

        /// <summary>
        /// Constructor for emtpy polyline
        /// </summary>
        public Polyline2D()
        {
            Points = new List<Point2D>();
        }

        /// <summary>
        /// Constructor using 2D points as array of x, y
        /// </summary>
        /// <param name="points"></param>
        public Polyline2D(IEnumerable<IEnumerable<double>> points)
        {
            // Each inner sequence must hold at least two numbers. Extra values are ignored, and
            // fewer make ElementAt throw.
            Points = points.Select(point => new Point2D(point.ElementAt(0), point.ElementAt(1))).ToList();
        }

        /// <summary>
        /// Internal method for closure testing - it has non-zero tolerance
        /// It also explicitly checks for 2 points polyline
        /// </summary>
        /// <returns></returns>
        private bool GetIsClosed()
        {
            // Closure uses a 1e-5 box test on the first and last point. Two coincident points
            // would count as closed; IsValid then rejects that shape.
            if (this == null || Points.Count < 2)
            {
                return false;
            }

            return Points[0].IsDuplicate(Points[Points.Count - 1], _toleranceForClosureTest);
        }

        /// <summary>
        /// Remove all the points which are on polyine with distance to previous point < minDistanceToNextPoint
        /// </summary>
        /// <param name="minDistanceToNextPoint"></param>
        public void RemoveDuplicatePoints(double minDistanceToNextPoint = Constants.PRECISE_TOLERANCE)
        {
            // Fewer than 2 points are left untouched.
            if (Points == null || Points.Count < 2)
                return;

            List<Point2D> newPoints = new List<Point2D>() { Points[0] }; // initialize the new list with the first point
            for (int i = 1; i < Points.Count; i++)
            {
                Point2D currentPoint = Points[i];
                // Compares against the last kept point, not the previous input point. With a
                // minimum of 1, the points x = 0, 0.6, 1.2 keep 0 and 1.2. A NaN point gives a NaN
                // distance, fails the test, and is dropped.
                if (newPoints.Last().DistanceTo(currentPoint) >= minDistanceToNextPoint) // compare against the last unique point
                {
                    newPoints.Add(currentPoint);
                }
            }

            Points = newPoints; // assign the filtered list back to the original points
        }

        /// <summary>
        /// Divide polyline into specified number of segments
        /// </summary>
        /// <param name="segmentsCount"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public Point2D[] DivideByCount(int segmentsCount)
        {
            // Returns segmentsCount + 1 points including both ends. Length 10 split into 3 gives
            // distances 0, 3.33, 6.67 and 10.
            if (!IsValid)
                throw new ArgumentException("Invalid polyline");

            if (segmentsCount < 1)
                throw new ArgumentException("Invalid segmentsCount");


            double polylineLength = GetLength();

            double dividingInterval = polylineLength / segmentsCount;

            int pointsCount = segmentsCount + 1;

            Point2D[] points = new Point2D[pointsCount];
            for (int i = 0 ; i < pointsCount ; i++)
            {
                // Math.Min keeps rounding in interval * i from passing the total length. Past the
                // end, PointAtDistance would return Invalid for the last point.
                points[i] = PointAtDistance(Math.Min(dividingInterval * i, polylineLength));
            }
            return points;
        }

        /// <summary>
        /// Operator +
        /// </summary>
        /// <param name="polyline2D"></param>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static Polyline2D operator +(Polyline2D polyline2D, Vector2D vector)
        {
            return polyline2D.Move(vector);
        }
        /// <summary>
        /// Move
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Polyline2D Move(Vector2D direction)
        {
            // Returns a new polyline and leaves this one unchanged, unlike Transform.
            return new Polyline2D(Points.Select(pt => pt + direction).ToArray());
        }

        /// <summary>
        /// Move
        /// </summary>
        /// <param name="xDirection"></param>
        /// <param name="yDirection"></param>
        /// <returns></returns>
        public Polyline2D Move(double xDirection, double yDirection)
        {
            return Move(new Vector2D(xDirection, yDirection));
        }

        /// <summary>
        /// Transform polyline in place
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public Polyline2D Transform(Matrix3D matrix)
        {
            // Changes this polyline. Callers that need the original must DeepCopy first.
            for (int i = 0 ; i < Points.Count ; i++)
            {
                Points[i] = Points[i].Transform(matrix);
            }
            return this;
        }

        /// <summary>
        /// Returns point at polyline parameter t ... 0 for start, number of segments for end
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public Point2D PointAt(double t)
        {
            if (!IsValid)
                throw new ArgumentException("Invalid polyline");

            if (t < 0)
                throw new ArgumentException($"Parameter t can not be below 0. Is {t}");

            if (t > Points.Count - 1)
                throw new ArgumentException($"Parameter t can not be higher than number of segments. Number of segments = {Points.Count - 1}, t = {t}.");

            // The integer part picks the segment and the fraction moves along it. t = 2.25 is 25%
            // of the way from Points[2] to Points[3].
            int n = (int)Math.Floor(t);
            // At the last parameter, Points[n + 1] would be out of range, so the end point is
            // returned directly.
            if (n == Points.Count - 1)
                return Points.Last();

            return new Line2D(Points[n], Points[n + 1]).PointAt(t - n);
        }

        /// <summary>
        /// Returns point at given distance from start measured along polyline
        /// </summary>
        /// <param name="distance"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public Point2D PointAtDistance(double distance)
        {
            // Distance 0 gives Start. A distance beyond the total length returns Invalid rather
            // than throwing.
            if (!IsValid)
                throw new ArgumentException("Invalid polyline");

            if (distance < 0)
                throw new ArgumentException("Invalid distance");

            double walkedLength = 0.0;
            for (int i = 0 ; i < Points.Count - 1 ; i++)
            {
                Point2D segmentStart = Points[i];
                Point2D segmentEnd = Points[i + 1];
                double segmentLength = segmentStart.DistanceTo(segmentEnd);
                // IsValid rules out zero-length segments, so the division below has a non-zero
                // divisor. A distance landing exactly on a vertex resolves on the earlier segment
                // at t = 1.
                if (walkedLength + segmentLength >= distance)
                {
                    double t = (distance - walkedLength) / segmentLength;
                    return new Line2D(segmentStart, segmentEnd).PointAt(t);
                }
                walkedLength += segmentLength;
            }

            return Point2D.Invalid;
        }


        /// <summary>
        /// Reverse polyline orientation
        /// </summary>
        public void Reverse()
        {
            // In place. A closed polyline stays closed because its first and last points swap.
            Points.Reverse();
        }

        /// <summary>
        /// Get polyline between 2 parameters
        /// </summary>
        /// <param name="interval"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public Polyline2D Trim(Interval interval)
        {
            // Parameters follow PointAt. 0.5..2 gives PointAt(0.5), Points[1], Points[2]. Within
            // one segment, 1.2..1.7 gives just the two interpolated points, because the vertex
            // loop below is empty.
            if (!IsValid)
                throw new ArgumentException("Invalid polyline");

            if (!interval.IsAscending())
                throw new ArgumentException("Interval must be ascending");

            if (interval.From < 0 || interval.To > Points.Count - 1)
                throw new ArgumentException("Invalid interval");

            Polyline2D result = new Polyline2D();

            void AddPointAtParam(double t)
            {
                Point2D pt = PointAt(t);
                result.Points.Add(pt);
                return;
            }

            int iFromIndex = (int)Math.Ceiling(interval.From);
            int iToIndex = (int)Math.Floor(interval.To);

            // handle from
            if (interval.From != iFromIndex)
            {
                AddPointAtParam(interval.From);
            }

            for (int i = iFromIndex ; i <= iToIndex ; i++)
            {
                result.Points.Add(Points[i]);
            }

            // handle to
            if (interval.To != iToIndex)
            {
                AddPointAtParam(interval.To);
            }

            return result;
        }

        /// <summary>
        /// Giving trimmer
        /// </summary>
        /// <param name="closedTrimmer"></param>
        /// <returns></returns>
        public IEnumerable<Polyline2D> TrimInside(Polyline2D closedTrimmer)
        {
            // Keeps the pieces whose PointAt(0.5) lies inside, which is halfway along each piece's
            // first segment. A closed trimmer with fewer than 4 points passes this check but makes
            // Contains throw.
            if (!closedTrimmer.IsClosed)
            {
                throw new ArgumentException("Trimmer MUST be closed polyline2D");
            }

            // Split is lazy, so errors from Split and Contains surface only when the result is
            // enumerated.
            return Split(closedTrimmer)
                .Where(seg => closedTrimmer.Contains(seg.PointAt(0.5)));
        }

        /// <summary>
        /// Giving trimmer
        /// </summary>
        /// <param name="closedTrimmer"></param>
        /// <returns></returns>
        public IEnumerable<Polyline2D> TrimOutside(Polyline2D closedTrimmer)
        {
            if (!closedTrimmer.IsClosed)
            {
                throw new ArgumentException("Trimmer MUST be closed polyline2D");
            }

            return Split(closedTrimmer)
                .Where(seg => !closedTrimmer.Contains(seg.PointAt(0.5)));
        }

        /// <summary>
        /// Split by param
        /// </summary>
        /// <param name="splitter"></param>
        /// <returns></returns>
        public IEnumerable<Polyline2D> Split(Polyline2D splitter)
        {
            // Uses ParamA, this polyline's parameters at the crossings. With no crossings, this
            // same instance is returned, not a copy.
            double[] parameters = Intersector.Intersect(this, splitter).Select(o => o.ParamA).ToArray();

            if (parameters.Length == 0)
                return new[] { this };

            return Split(parameters);
        }

        /// <summary>
        /// Split by param
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public IEnumerable<Polyline2D> Split(double parameter)
        {
            double[] parameters = new double[] { parameter};
            return Split(parameters);
        }

        /// <summary>
        /// Split by param
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public IEnumerable<Polyline2D> Split(IEnumerable<double> parameters)
        {
            // This is an iterator, so the range check and everything below run only when the
            // result is enumerated.
            foreach (double param in parameters) 
            {
                if (param < 0 || param > Points.Count - 1)
                {
                    throw new ArgumentException($"Param must be <0, Points.Count>, was {param}");
                }
            }

            // Only exactly equal parameters are merged. 0 and the end parameter are added so the
            // pieces cover the whole polyline. For 4 points and params {2.5, 1}, the breakpoints
            // are 0, 1, 2.5, 3, giving 3 pieces. An empty list throws at sortedParams[0];
            // Split(Polyline2D) returns early before reaching this.
            List<double> sortedParams = parameters.OrderBy(o => o).Distinct().ToList();

            if (sortedParams[0] != 0)
            {
                sortedParams.Insert(0, 0);
            }

            double last = Points.Count - 1;
            if (sortedParams[^1] !=  last)
            {
                sortedParams.Add(last);
            }

            for (int i = 0; i < sortedParams.Count - 1; i++)
            {
                double from = sortedParams[i];
                double to = sortedParams[i + 1];

                Polyline2D segment = Trim(new Interval(from, to));
                yield return segment;
            }


        }

        /// <summary>
        /// Takes polylines and joins them together
        /// </summary>
        /// <param name="polylines"></param>
        /// <returns>Joined <see cref="Polyline2D"/>[] array</returns>
        public static Polyline2D[] Join(IEnumerable<Polyline2D> polylines)
        {
            // Works on copies, so the inputs are never modified. Polyline2D does not override
            // Equals, so the set holds instances by reference.
            HashSet<Polyline2D> polylinesToProcess = new HashSet<Polyline2D>(polylines.Select(o => o.DeepCopy()));
            List<Polyline2D> resultCurves = new List<Polyline2D>();

            while (polylinesToProcess.Count > 0)
            {
                // The order in which the set is enumerated decides which polyline seeds each
                // chain.
                Polyline2D current = polylinesToProcess.First();
                polylinesToProcess.Remove(current);

                List<Point2D> currentPoints = new List<Point2D>(current.Points);

                bool joined;
                do
                {
                    joined = false;
                    // The set changes inside the loop, so it is scanned from a snapshot. After
                    // each join the scan restarts, because the chain's ends have moved. Where
                    // three ends meet, the first candidate found wins.
                    foreach (Polyline2D candidate in polylinesToProcess.ToList())
                    {
                        // Ends are matched with Point2D.Equals, i.e. within
                        // Constants.PRECISE_TOLERANCE.
                        if (currentPoints.Last().Equals(candidate.Points.First()))
                        {
                            currentPoints.AddRange(candidate.Points.Skip(1));
                            polylinesToProcess.Remove(candidate);
                            joined = true;
                            break;
                        }
                        else if (currentPoints.Last().Equals(candidate.Points.Last()))
                        {
                            // Enumerable.Reverse is used so the candidate's own list is not
                            // reversed in place. Skip(1) drops the shared end point.
                            currentPoints.AddRange(Enumerable.Reverse(candidate.Points).Skip(1));
                            polylinesToProcess.Remove(candidate);
                            joined = true;
                            break;
                        }
                        else if (currentPoints.First().Equals(candidate.Points.Last()))
                        {
                            // Take(Count - 1) leaves out the candidate's last point, which already
                            // starts the chain.
                            currentPoints.InsertRange(0, candidate.Points.Take(candidate.Points.Count - 1));
                            polylinesToProcess.Remove(candidate);
                            joined = true;
                            break;
                        }
                        else if (currentPoints.First().Equals(candidate.Points.First()))
                        {
                            currentPoints.InsertRange(0, Enumerable.Reverse(candidate.Points).Skip(1));
                            polylinesToProcess.Remove(candidate);
                            joined = true;
                            break;
                        }
                    }
                } while (joined);

                resultCurves.Add(new Polyline2D(currentPoints));
            }

            return resultCurves.ToArray();
        }

        /// <summary>
        /// Get Area of polyline
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public double GetArea()
        {
            // Requires closure; the order of points does not matter because the sign is discarded.
            if (!IsClosed)
            {
                throw new Exception("Could not caulculate area of opened polyline");
            }

            double result = 0.0;

            int n = Points.Count;
            // Shoelace sum over all points. The wrap-around term joins the repeated closing point
            // to the first and adds nothing. The square (0,0),(2,0),(2,2),(0,2),(0,0) gives 4.
            for (int i = 0 ; i < n ; i++)
            {
                int j = ((i + 1) % n);
                result += Points[i].X * Points[j].Y;
                result -= Points[i].Y * Points[j].X;
            }
            result /= 2;

            return (result < 0) ? -result : result;
        }

        /// <summary>
        /// Get lenght of polyline
        /// </summary>
        /// <returns></returns>
        public double GetLength()
        {
            // NaN points make the sum NaN, since Point2D.DistanceTo returns NaN for them.
            if (Points.Count < 2)
            {
                return 0.0; 
            }

            double result = 0.0;
            for (int i = 0 ; i < Points.Count - 1; i++)
            {
                result += Points[i].DistanceTo(Points[i + 1]);
            }

            return result;
        }


        /// <summary>
        /// Contains throws for open or short polylines, and this call does too.
        /// </summary>
        public bool ContainsOrCoincides(Point2D pt, double minDist)
        {
            return Contains(pt) || Coincides(pt, minDist);
        }


        public bool Coincides(Point2D pt, double minDist)
        {
            // The comparison is strict: a point exactly minDist away does not coincide.
            if (ClosestDistance(pt) < minDist)
            {
                return true;
            }

            return false;
        }


        // is point in polygon - winding number test
        public bool Contains(Point2D point)
        {
            // Points exactly on the boundary may be reported inside or outside.
            if (Points.Count < 4 || !IsClosed)
            {
                throw new ArgumentException("Polygon must have at least 3 sides and be explicitly closed (first point == last point)");
            }

            int wn = 0;    // the  winding number counter

            // loop through all edges of the polygon
            for (int i = 0 ; i < Points.Count - 1; i++)
            {
                Point2D P1 = Points[i];
                Point2D P2 = Points[i + 1];
                // edge from P1 to P2
                if (P1.Y <= point.Y)
                {          // start y <= P.y
                    // Edges are half-open in Y (start <= y < end going up, the reverse going
                    // down). A vertex level with the point is therefore counted once, not twice.
                    if (P2.Y > point.Y)      // an upward crossing
                        if (IsLeft(P1, P2, point) > 0)  // P left of  edge
                            ++wn;            // have  a valid up intersect
                }
                else
                {                        // start y > P.y (no test needed)
                    if (P2.Y <= point.Y)     // a downward crossing
                        if (IsLeft(P1, P2, point) < 0)  // P right of  edge
                            --wn;            // have  a valid down intersect
                }
            }

            return wn != 0;
        }


        // triangle orientation
        // inspect orintation of triangle P0, P1, P2
        private static double IsLeft(Point2D p0, Point2D p1, Point2D p2)
        {
            // Twice the signed area of p0, p1, p2: positive when p2 is left of p0→p1, negative
            // when right, 0 when collinear. (0,0),(1,0),(0,1) gives 1.
            return ((p1.X - p0.X) * (p2.Y - p0.Y)
                    - (p2.X - p0.X) * (p1.Y - p0.Y));
        }

        /// <summary>
        /// Polyline orientation
        /// </summary>
        public enum PolylineOrientation
        {
            /// <summary>
            /// Wind clock wise  ↻
            /// </summary>
            Clockwise, 

            /// <summary>
            /// Wind counter clock wise ↺
            /// </summary>
            CounterClockwise,

            /// <summary>
            /// Could not be determined - not closed polyline
            /// </summary>
            Undefined
        }

        /// <summary>
        /// Calculate the orientation of a polyline.
        /// Note: Expects polyline to be closed!
        /// </summary>
        /// <returns>The orientation of the polyline.</returns>
        public PolylineOrientation CalculateOrientation()
        {
            // Open polylines return Undefined rather than throwing.
            if (!IsClosed) 
            {
                return PolylineOrientation.Undefined;
            }

            double sum = 0.0;

            for (int i = 0 ; i < Points.Count; i++)
            {
                Point2D point1 = Points[i];
                Point2D point2 = Points[(i + 1) % Points.Count];

                // Shoelace formula: 1/2 * [(x2 - x1) * (y2 + y1)]
                // positive = CW, negative = CCW
                sum += (point2.X - point1.X) * (point2.Y + point1.Y);
            }

            // With Y up, (0,0),(0,1),(1,1),(1,0),(0,0) sums to 2 and is clockwise. A zero sum,
            // such as a degenerate polygon, is reported as CounterClockwise.
            return sum > 0 ? PolylineOrientation.Clockwise : PolylineOrientation.CounterClockwise;
        }

        /// <summary>
        /// Make polyline CCW
        /// </summary>
        /// <returns></returns>
        public Polyline2D MakeCounterClockwise()
        {
            // In place. Open polylines are left unchanged because their orientation is Undefined.
            if (CalculateOrientation() == PolylineOrientation.Clockwise)
            {
                Points.Reverse();
            }
            return this;
        }

        /// <summary>
        /// Make polyline CW
        /// </summary>
        /// <returns></returns>
        public Polyline2D MakeClockwise()
        {
            if (CalculateOrientation() == PolylineOrientation.CounterClockwise)
            {
                Points.Reverse();
            }
            return this;
        }


        /// <summary>
        /// Deep copy
        /// </summary>
        /// <returns></returns>
        public Polyline2D DeepCopy()
        {
            // Point2D is a struct, so adding each element copies its value and the two lists share
            // nothing.
            Polyline2D p = new Polyline2D();
            for (int i = 0 ; i < Points.Count ; i++)
            {
                p.Points.Add(Points[i]);
            }
            return p;
        }

        /// <summary>
        /// Reproject to target cs (given as reprojection method)
        /// </summary>
        /// <param name="reprojectionMethod"></param>
        /// <returns></returns>
        public Polyline2D Reproject(ReprojectionDelegate reprojectionMethod)
        {
            // Apply the reprojection function to each point in the polyline
            for (int i = 0; i < Points.Count; i++)
            {
                (double x, double y) = reprojectionMethod(Points[i].X, Points[i].Y);
                // In place, and returns this so calls can be chained.
                Points[i] = new Point2D(x, y);
            }

            return this;
        }

        /// <summary>
        /// Reprojects the points of the polyline using the provided reprojection delegate.
        /// The reprojection center is moved from the current center to the true center before reprojecting the points.
        /// </summary>
        /// <param name="currentCenter">The current center point.</param>
        /// <param name="trueCenter">The true center point.</param>
        /// <param name="reprojectionDelegate">The reprojection delegate.</param>
        public Polyline2D Reproject(Point3D currentCenter, Point3D trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            (Matrix3D toTrueCenter, Matrix3D backToCurrentCenter) = CoordinatesConverter.GetTransformsToTrueCenterAndBack(currentCenter, trueCenter, reprojectionDelegate);
            // Transform and Reproject both change this instance and return it, so the three steps
            // apply in sequence to the same points.
            Transform(toTrueCenter)
                .Reproject(reprojectionDelegate)
                .Transform(backToCurrentCenter);

            return this;
        }

        /// <summary>
        /// Get segments
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Line2D> GetSegments()
        {
            // Lazy: Points is read when the result is enumerated, so changes made before then show
            // up. Fewer than 2 points give no segments.
            return Points.Zip(Points.Skip(1), (p1, p2) => new Line2D(p1, p2));
        }

        /// <summary>
        /// GetSegmentsArray 
        /// </summary>
        /// <returns></returns>
        public Line2D[] GetSegmentsArray()
        {
            // An empty polyline makes the size -1, and the allocation throws.
            Line2D [] segments = new Line2D[Points.Count - 1];

            for (int i = 0 ; i < Points.Count - 1 ; i++)
            {
                segments[i] = new Line2D(Points[i], Points[i + 1]);
            }
            return segments;
        }

        /// <summary>
        /// Make polyline closed by adding point[0] to the end.
        /// </summary>
        /// <returns>Self with added point</returns>
        /// <exception cref="Exception"></exception>
        public Polyline2D MakeClosed()
        {
            if (Points.Count <= 0)
                throw new Exception("Cannot close an empty polyline");

            // Appends even when the polyline is already closed. That adds a consecutive duplicate,
            // after which IsValid is false.
            Points.Add(Points[0]);
            return this;
        }

        /// <summary>
        /// Shift points of closed polyline.
        /// Works only on CLOSED polylines
        /// </summary>
        public void ChangeClosedPolylineStartPoint(double newSeamParameter)
        {
            if (!IsClosed) 
            {
                throw new Exception("Cannot change seam of an open polyline");
            }

            // The seam must lie strictly inside (0, Count - 1). Parameter 0 and the end are both
            // the current seam.
            if (newSeamParameter <= 0 || newSeamParameter >= Points.Count - 1)
            {
                throw new Exception("Invalid seam parameter");
            }

            Point2D newStartPointBeforeRearranging = Point2D.Invalid;
            bool IsNewStartBetweenStartAndEnd = false;
            // Only a fractional parameter needs a new vertex. An integer one makes an existing
            // vertex the start.
            if (newSeamParameter % 1 != 0)
            {
                // Computed before the closing point is removed and the list is shifted, because
                // both change what the parameter refers to.
                newStartPointBeforeRearranging = PointAt(newSeamParameter);
                IsNewStartBetweenStartAndEnd = true;
            }

            // remove last point, will be added later
            Points.RemoveAt(Points.Count - 1);

            // The closing duplicate has just been removed so it cannot end up mid-list. It is
            // restored from the new first point at the end.
            int newStartIndex = (int)Math.Ceiling(newSeamParameter);
            Points.ShiftLeft(newStartIndex);

            if (IsNewStartBetweenStartAndEnd)
            {
                Points.Insert(0, newStartPointBeforeRearranging);
            }

            Points.Add(Points[0]);
        }

        /// <summary>
        /// Returns closiest point on polyline 
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public Point2D ClosestPoint(Point2D point)
        {
            // With fewer than 2 points there are no segments, and (MaxValue, MaxValue) is
            // returned. On ties the earlier segment wins.
            double minDist = double.MaxValue;
            Point2D closestPoint = new Point2D(double.MaxValue, double.MaxValue);

            foreach (Line2D segment in GetSegments())
            {
                Point2D currentClosestPoint = segment.ClosestPoint(point);
                double newDist = currentClosestPoint.DistanceTo(point);
                if (newDist < minDist)
                {
                    minDist = newDist;
                    closestPoint = currentClosestPoint;
                }
            }

            return closestPoint;
        }


        /// <summary>
        /// Returns closiest distance from polyline
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public double ClosestDistance(Point2D point)
        {
            Point2D closestPoint = ClosestPoint(point);
            return closestPoint.DistanceTo(point);
        }

        /// <summary>
        /// Get clossest parameter
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public double ClosestParameter(Point2D point)
        {
            // The result is the segment index plus a 0..1 position, matching PointAt. Closest at
            // 30% of segment 2 gives 2.3. With no segments it returns 0.
            double minDist = double.MaxValue;
            double param = 0;

            int i = 0;
            foreach (Line2D segment in GetSegments())
            {
                (double curParam, Point2D curPoint) = segment.ClosestParameterAndPoint(point);
                double newDist = curPoint.DistanceTo(point);
                if (newDist < minDist)
                {
                    minDist = newDist;
                    param = i + curParam;
                }
                i++;
            }

            return param;
        }


        /// <summary>
        /// Takes <see cref="Point2D"/> and a collection of <see cref="Polyline2D"/> and returns the index of the polyline closest to *point*
        /// </summary>
        /// <param name="point">point from which to get the closiest polyline</param>
        /// <param name="polylines">Collection of <see cref="Polyline2D"/></param>
        /// <returns>index</returns>
        public static int GetClosestPolylineIndex(Point2D point, IEnumerable<Polyline2D> polylines)
        {
            // An empty collection returns 0, which is not a valid index. On ties the earlier
            // polyline wins.
            int closestPolylineIndex = 0;
            double minDist = double.MaxValue;
            int currentPolylineIndex = 0;

            foreach (Polyline2D polyline in polylines)
            {
                double newDist = polyline.ClosestDistance(point);
                if (newDist < minDist)
                {
                    minDist = newDist;
                    closestPolylineIndex = currentPolylineIndex;
                }
                currentPolylineIndex++;
            }

            return closestPolylineIndex;
        }

        /// <summary>
        /// Convert polyline to 3D
        /// </summary>
        /// <returns></returns>
        public Polyline3D ToPolyline3D()
        {
            return new Polyline3D(Points.Select(pt => new Point3D(pt.X, pt.Y, 0)));
        }

        /// <summary>
        /// To X and Y
        /// </summary>
        /// <returns></returns>
        public IEnumerable<double[]> ToDoubles()
        {
            foreach(Point2D pt in Points)
            {
                yield return new double[2] { pt.X, pt.Y };
            }
        }

        public Rectangle2D GetBoundingRectangle()
        {
            // Fewer than one point makes the indexing below throw.
            Point2D[] pointsInXOrder = Points.OrderBy(pt => pt.X).ToArray();
            double xMin = pointsInXOrder[0].X;
            double xMax = pointsInXOrder[pointsInXOrder.Length - 1].X;

            Point2D[] pointsInYOrder = Points.OrderBy(pt => pt.Y).ToArray();
            double yMin = pointsInYOrder[0].Y;
            double yMax = pointsInYOrder[pointsInYOrder.Length - 1].Y;

            return new Rectangle2D(new Point2D(xMin, yMin), new Point2D(xMax, yMax));
        }

        public Rectangle3D GetBoundingRectangle(Vector2D direction)
        {
            Matrix3D matrixToAlignOnX = Matrix3D.CreateRotationZ(direction.AngleTo(Vector2D.YAxis));
            Matrix3D matrixToRotateBack = Matrix3D.CreateRotationZ(-direction.AngleTo(Vector2D.YAxis));
            
            // Rotates a copy so this polyline is left unchanged.
            var r = DeepCopy();
            r.Transform(matrixToAlignOnX);
            Rectangle2D bounding = r.GetBoundingRectangle();
            Rectangle3D result = new Rectangle3D(bounding.GetPlane(), bounding.Width, bounding.Height);
            return result.Transform(matrixToRotateBack);
        }

        /// <summary>
        /// Bounding box of polyline in XY plane
        /// </summary>
        /// <returns></returns>
        public BoundingBox GetBoundingBox()
        {
            // Invalid polylines return BoundingBox.Invalid rather than throwing. Z is 0 at both
            // corners.
            if (!IsValid)
                return BoundingBox.Invalid;

            double minX = Points.Min(p => p.X);
            double minY = Points.Min(p => p.Y);
            double maxX = Points.Max(p => p.X);
            double maxY = Points.Max(p => p.Y);

            return new BoundingBox(new Point3D(minX, minY, 0), new Point3D(maxX, maxY, 0));
        }
    }
}
