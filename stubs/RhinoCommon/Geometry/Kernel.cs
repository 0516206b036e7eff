// Stand-in for RhinoCommon: the plain maths behind the stand-in's geometry operations (not part of the RhinoCommon API).
namespace Rhino.Geometry
{
    static class K
    {
        public static double SegmentParameter(Point3d p, Point3d a, Point3d b)
        {
            var d = b - a;
            return d.SquareLength == 0 ? 0 : Math.Clamp((p - a) * d / d.SquareLength, 0, 1);
        }

        public static Point3d OnSegment(Point3d p, Point3d a, Point3d b) => a + (b - a) * SegmentParameter(p, a, b);

        /// <summary>Closest points of segments p1q1 and p2q2 (Ericson, Real-Time Collision Detection 5.1.9).</summary>
        public static (Point3d, Point3d) SegmentSegment(Point3d p1, Point3d q1, Point3d p2, Point3d q2)
        {
            var (s, t) = SegmentSegmentParameters(p1, q1, p2, q2);
            return (p1 + (q1 - p1) * s, p2 + (q2 - p2) * t);
        }

        public static (double s, double t) SegmentSegmentParameters(Point3d p1, Point3d q1, Point3d p2, Point3d q2)
        {
            Vector3d d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            double a = d1 * d1, e = d2 * d2, f = d2 * r, s, t;
            if (a == 0 && e == 0) return (0, 0);
            if (a == 0) return (0, Math.Clamp(f / e, 0, 1));
            double c = d1 * r;
            if (e == 0) return (Math.Clamp(-c / a, 0, 1), 0);
            double b = d1 * d2, denom = a * e - b * b;
            s = denom > 1e-14 * a * e ? Math.Clamp((b * f - c * e) / denom, 0, 1) : 0;
            t = (b * s + f) / e;
            if (t < 0) { t = 0; s = Math.Clamp(-c / a, 0, 1); }
            else if (t > 1) { t = 1; s = Math.Clamp((b - c) / a, 0, 1); }
            return (s, t);
        }

        public static bool Colinear(Point3d a, Point3d b, Point3d c, double angleTolerance)
        {
            Vector3d u = b - a, v = c - b;
            return u.Unitize() && v.Unitize() && Math.Acos(Math.Clamp(u * v, -1, 1)) <= angleTolerance;
        }

        /// <summary>Plane through the points (normal by Newell's method, turned towards +Z), if they all lie on it.</summary>
        public static bool FitPlane(IList<Point3d> pts, out Plane plane, double tolerance)
        {
            plane = Plane.Unset;
            if (pts.Count < 2) return false;
            var o = pts[0];
            var n = Vector3d.Zero;
            for (int i = 0; i < pts.Count; i++) n += Vector3d.Cross(pts[i] - o, pts[(i + 1) % pts.Count] - o);
            var x = pts.Select(p => p - o).FirstOrDefault(d => d.Length > RhinoMath.ZeroTolerance);
            if (x.IsZero) return false;
            if (!n.Unitize())
            {
                var up = Math.Abs(x.Z) < 0.9 * x.Length ? Vector3d.ZAxis : Vector3d.XAxis;
                n = up - x * (up * x / x.SquareLength);
                n.Unitize();
            }
            if (n.Z < 0 || n.Z == 0 && (n.Y < 0 || n.Y == 0 && n.X < 0)) n = -n;
            plane = Math.Abs(n.X) < 1e-12 && Math.Abs(n.Y) < 1e-12
                ? new Plane(o, Vector3d.XAxis, Vector3d.YAxis)
                : new Plane(o, x - n * (x * n), Vector3d.Cross(n, x - n * (x * n)));
            var pl = plane;
            return pts.All(p => Math.Abs(pl.DistanceTo(p)) <= tolerance);
        }

        /// <summary>Signed area of a 2d polygon (counter-clockwise positive).</summary>
        public static double Area(IList<(double u, double v)> p)
        {
            double a = 0;
            for (int i = 0, j = p.Count - 1; i < p.Count; j = i++) a += p[j].u * p[i].v - p[i].u * p[j].v;
            return a / 2;
        }

        /// <summary>Even-odd crossing test.</summary>
        public static bool Inside(IList<(double u, double v)> p, (double u, double v) q)
        {
            bool inside = false;
            for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
                if ((p[i].v > q.v) != (p[j].v > q.v) && q.u < (p[j].u - p[i].u) * (q.v - p[i].v) / (p[j].v - p[i].v) + p[i].u)
                    inside = !inside;
            return inside;
        }

        public static double Distance2d(IList<(double u, double v)> p, (double u, double v) q)
        {
            Point3d P((double u, double v) a) => new Point3d(a.u, a.v, 0);
            return Enumerable.Range(0, p.Count).Min(i => P(q).DistanceTo(OnSegment(P(q), P(p[i]), P(p[(i + 1) % p.Count]))));
        }

        /// <summary>Groups closed planar curves into outer loops with their holes by nesting depth.</summary>
        public static List<(Plane plane, Curve outer, List<Curve> holes)> Regions(IEnumerable<Curve> curves, double tolerance)
        {
            var loops = curves.Where(c => c != null && c.IsClosed && c.TryGetPlane(out _))
                .Select(c => { c.TryGetPlane(out var pl); return (c, pl, area: Math.Abs(Area(c.V.Select(pl.Local).ToList()))); }).ToList();
            bool In(int i, int j) => i != j && loops[j].area > loops[i].area && Math.Abs(loops[j].pl.DistanceTo(loops[i].c.V[0])) <= tolerance
                && loops[j].c.Contains(loops[i].c.V[0], loops[j].pl, 0) == PointContainment.Inside;
            var depth = loops.Select((_, i) => Enumerable.Range(0, loops.Count).Count(j => In(i, j))).ToList();
            var regions = new List<(Plane, Curve, List<Curve>)>();
            for (int i = 0; i < loops.Count; i++)
                if (depth[i] % 2 == 0)
                    regions.Add((loops[i].pl, loops[i].c, Enumerable.Range(0, loops.Count)
                        .Where(j => depth[j] == depth[i] + 1 && In(j, i)).Select(j => loops[j].c).ToList()));
            return regions;
        }

        /// <summary>Triangles of a polygon with holes (2d loops, any orientation): holes bridged in, then ear clipping.
        /// Returns index triples into the loops' vertices taken in order.</summary>
        public static List<int[]> Triangulate(List<List<(double u, double v)>> loops)
        {
            var pts = new List<(double u, double v)>();
            var rings = new List<List<int>>();
            foreach (var loop in loops)
            {
                var ring = Enumerable.Range(pts.Count, loop.Count).ToList();
                pts.AddRange(loop);
                bool ccw = Area(loop) > 0;
                if (ccw != (rings.Count == 0)) ring.Reverse();
                rings.Add(ring);
            }
            var poly = rings[0];
            foreach (var hole in rings.Skip(1).OrderByDescending(h => h.Max(i => pts[i].u)))
            {
                int m = hole.OrderByDescending(i => pts[i].u).First();
                var others = rings.Skip(1).Where(h => h != hole).ToList();
                var near = poly.OrderBy(i => Dist(pts[i], pts[m])).ToList();
                int v = near.FirstOrDefault(i => Visible(pts, poly, others, hole, m, i), near[0]);
                int at = poly.IndexOf(v), hm = hole.IndexOf(m);
                var bridge = hole.Skip(hm).Concat(hole.Take(hm + 1)).Append(v);
                poly.InsertRange(at + 1, bridge);
            }
            var tris = new List<int[]>();
            for (int i = 0, fails = 0; poly.Count > 3 && fails <= poly.Count;)
            {
                int n = poly.Count;
                i %= n;
                int a = poly[(i + n - 1) % n], b = poly[i], c = poly[(i + 1) % n];
                var cross = Cross(pts[a], pts[b], pts[c]);
                if (cross < 0 || cross > 0 && poly.Any(k => pts[k] != pts[a] && pts[k] != pts[b] && pts[k] != pts[c] && InTriangle(pts[k], pts[a], pts[b], pts[c])))
                {
                    i++; fails++;
                    continue;
                }
                if (cross > 0) tris.Add(new[] { a, b, c });
                poly.RemoveAt(i);
                fails = 0;
            }
            if (poly.Count == 3 && Cross(pts[poly[0]], pts[poly[1]], pts[poly[2]]) > 0) tris.Add(poly.ToArray());
            return tris;
        }

        static double Dist((double u, double v) a, (double u, double v) b) => Math.Sqrt((a.u - b.u) * (a.u - b.u) + (a.v - b.v) * (a.v - b.v));
        static double Cross((double u, double v) a, (double u, double v) b, (double u, double v) c) => (b.u - a.u) * (c.v - a.v) - (b.v - a.v) * (c.u - a.u);

        static bool InTriangle((double u, double v) p, (double u, double v) a, (double u, double v) b, (double u, double v) c) =>
            Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0;

        static bool Visible(List<(double u, double v)> pts, List<int> poly, List<List<int>> others, List<int> hole, int m, int v)
        {
            bool Crosses(List<int> ring)
            {
                for (int i = 0; i < ring.Count; i++)
                {
                    int a = ring[i], b = ring[(i + 1) % ring.Count];
                    if (a == v || b == v || a == m || b == m || pts[a] == pts[v] || pts[b] == pts[v]) continue;
                    if (Cross(pts[m], pts[v], pts[a]) * Cross(pts[m], pts[v], pts[b]) < 0 && Cross(pts[a], pts[b], pts[m]) * Cross(pts[a], pts[b], pts[v]) < 0)
                        return true;
                }
                return false;
            }
            return !Crosses(poly) && !Crosses(hole) && !others.Any(Crosses);
        }

        /// <summary>Closest point to p on a planar region bounded by loops (first outer, then holes).</summary>
        public static Point3d ClosestOnRegion(Plane plane, List<List<Point3d>> loops, Point3d p)
        {
            var q = plane.Local(p);
            var l2 = loops.Select(l => l.Select(plane.Local).ToList()).ToList();
            if (Inside(l2[0], q) && !l2.Skip(1).Any(h => Inside(h, q))) return plane.PointAt(q.u, q.v);
            return loops.SelectMany(l => l.Select((a, i) => OnSegment(p, a, l[(i + 1) % l.Count]))).OrderBy(x => x.DistanceTo(p)).First();
        }
    }
}
