// Stand-in for RhinoCommon (Rhino.Geometry.Intersect): curve intersections computed segment by segment on the vertices.
using System.Collections.ObjectModel;

namespace Rhino.Geometry.Intersect
{
    public static class Intersection
    {
        public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance) =>
            Find(curveA, curveB, tolerance, overlapTolerance, (i, j) => true);

        public static CurveIntersections CurveSelf(Curve curve, double tolerance)
        {
            int last = curve.N - 2;
            return Find(curve, curve, tolerance, tolerance, (i, j) => j > i + 1 && !(curve.IsClosed && i == 0 && j == last));
        }

        static CurveIntersections Find(Curve a, Curve b, double tol, double overlapTol, Func<int, int, bool> pair)
        {
            var events = new List<IntersectionEvent>();
            for (int i = 0; i < a.N - 1; i++)
                for (int j = 0; j < b.N - 1; j++)
                {
                    if (!pair(i, j)) continue;
                    Point3d p = a.V[i], q = a.V[i + 1], r = b.V[j], s = b.V[j + 1];
                    Vector3d d1 = q - p, d2 = s - r;
                    var parallel = Vector3d.Cross(d1, d2).Length <= 1e-12 * d1.Length * d2.Length;
                    if (parallel && d1.SquareLength > 0 && d2.SquareLength > 0 && p.DistanceTo(r + d2 * ((p - r) * d2 / d2.SquareLength)) <= tol)
                    {
                        double u0 = (r - p) * d1 / d1.SquareLength, u1 = (s - p) * d1 / d1.SquareLength;
                        double lo = Math.Max(0, Math.Min(u0, u1)), hi = Math.Min(1, Math.Max(u0, u1));
                        if (hi >= lo && (hi - lo) * d1.Length > overlapTol)
                        {
                            events.Add(new IntersectionEvent { IsOverlap = true, ParameterA = a.Param(i + lo), PointA = p + d1 * lo, PointA2 = p + d1 * hi });
                            continue;
                        }
                    }
                    var (sa, sb) = K.SegmentSegmentParameters(p, q, r, s);
                    Point3d pa = p + d1 * sa, pb = r + d2 * sb;
                    if (pa.DistanceTo(pb) <= tol && !events.Any(e => e.PointA.DistanceTo(pa) <= tol))
                        events.Add(new IntersectionEvent { IsPoint = true, ParameterA = a.Param(i + sa), PointA = pa });
                }
            events.RemoveAll(e => e.IsPoint && events.Any(o => o.IsOverlap && e.PointA.DistanceTo(K.OnSegment(e.PointA, o.PointA, o.PointA2)) <= tol));
            return new CurveIntersections(events.OrderBy(e => e.ParameterA).ToList());
        }
    }

    public class CurveIntersections : ReadOnlyCollection<IntersectionEvent>, IDisposable
    {
        internal CurveIntersections(IList<IntersectionEvent> events) : base(events) { }
        public void Dispose() { }
    }

    public class IntersectionEvent
    {
        public bool IsPoint { get; internal set; }
        public bool IsOverlap { get; internal set; }
        public double ParameterA { get; internal set; }
        /// <summary>
        /// PointA is internal in this stub, whereas RhinoCommon makes it public alongside PointB
        /// and ParameterB, which are absent here.
        /// </summary>
        internal Point3d PointA { get; set; }
        internal Point3d PointA2 { get; set; }
    }
}
