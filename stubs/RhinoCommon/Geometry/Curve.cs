// Stand-in for RhinoCommon (Rhino.Runtime, Rhino.Geometry): geometry base and curves.
// A curve is its vertex list (degree 1), parameterised one unit per vertex over its domain (0..n-1 unless set);
// the kernel operations are computed on those vertices.
using Rhino.Geometry;
using Xform = Rhino.Geometry.Transform;

namespace Rhino.Runtime
{
    public abstract class CommonObject : IDisposable
    {
        /// <summary>
        /// This is always true in this base, while RhinoCommon asks the native geometry whether it
        /// is valid.
        /// </summary>
        public virtual bool IsValid => true;
        /// <summary>
        /// This does nothing here, while in RhinoCommon Dispose frees the native memory behind the
        /// object.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Rhino.Geometry
{
    public abstract class GeometryBase : Runtime.CommonObject
    {
        internal abstract IEnumerable<Point3d> Pts { get; }
        internal abstract void Xf(Xform xform);
        public virtual GeometryBase Duplicate() => (GeometryBase)MemberwiseClone();

        public bool Transform(Xform xform) { Xf(xform); return true; }
        public bool Translate(Vector3d translationVector) => Transform(Xform.Translation(translationVector));
        public BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Pts);

        /// <summary>The box of the geometry in the coordinates of the plane.</summary>
        public BoundingBox GetBoundingBox(Plane plane) =>
            new BoundingBox(Pts.Select(p => { var d = p - plane.Origin; return new Point3d(d * plane.XAxis, d * plane.YAxis, d * plane.ZAxis); }));

        public BoundingBox GetBoundingBox(Plane plane, out Box worldBox)
        {
            var box = GetBoundingBox(plane);
            worldBox = new Box(plane, box);
            return box;
        }
    }

    public enum CurveEnd { None = 0, Start = 1, End = 2, Both = 3 }
    public enum CurveOrientation { Undefined = 0, Clockwise = -1, CounterClockwise = 1 }
    public enum Continuity { Gsmooth_continuous = 12 }
    public enum PointContainment { Unset = 0, Inside = 1, Outside = 2, Coincident = 3 }
    public enum CurveExtensionStyle { Line = 0 }
    [Flags] public enum CurveSimplifyOptions { All = 63 }

    public abstract class Curve : GeometryBase
    {
        internal List<Point3d> V;
        Interval? _domain;

        internal Curve(IEnumerable<Point3d> points) { V = points.ToList(); }

        internal int N => V.Count;
        internal override IEnumerable<Point3d> Pts => V;
        internal override void Xf(Xform xform) { for (int i = 0; i < N; i++) V[i] = xform * V[i]; }
        public override GeometryBase Duplicate() => DuplicateCurve();
        public override bool IsValid => N >= 2 && V.All(p => p.IsValid) && GetLength() > 0;

        // parameter t <-> local vertex position s (0..n-1)
        double Local(double t) { var d = Domain; return d.Length == 0 ? 0 : Math.Clamp((t - d.T0) / d.Length, 0, 1) * (N - 1); }
        internal double Param(double s) => Domain.At(s / Math.Max(N - 1, 1));
        int Seg(double s) => Math.Clamp((int)Math.Floor(s), 0, Math.Max(N - 2, 0));
        Point3d At(double s) { if (N == 1) return V[0]; int i = Seg(s); return V[i] + (V[i + 1] - V[i]) * (s - i); }

        double[] Cumulative()
        {
            var c = new double[N];
            for (int i = 1; i < N; i++) c[i] = c[i - 1] + V[i].DistanceTo(V[i - 1]);
            return c;
        }

        double LocalAtLength(double length)
        {
            var c = Cumulative();
            for (int i = 0; i < N - 1; i++)
                if (length <= c[i + 1] && c[i + 1] > c[i]) return i + Math.Max(0, length - c[i]) / (c[i + 1] - c[i]);
            return N - 1;
        }

        internal Curve With(IEnumerable<Point3d> points)
        {
            var c = (Curve)MemberwiseClone();
            c.V = points.ToList(); c._domain = null;
            return c;
        }

        public Interval Domain { get => _domain ?? new Interval(0, Math.Max(N - 1, 0)); set => _domain = value; }
        public Point3d PointAtStart => V[0];
        public Point3d PointAtEnd => V[N - 1];
        public bool IsClosed => N >= 4 && V[0].DistanceTo(V[N - 1]) <= RhinoMath.ZeroTolerance;
        public int SpanCount => N - 1;

        public Curve DuplicateCurve() { var c = (Curve)MemberwiseClone(); c.V = new List<Point3d>(V); return c; }
        public Curve[] DuplicateSegments() =>
            Enumerable.Range(0, Math.Max(N - 1, 0)).Where(i => V[i] != V[i + 1]).Select(i => (Curve)new LineCurve(V[i], V[i + 1])).ToArray();
        public NurbsCurve ToNurbsCurve() => new NurbsCurve(V) { _domain = _domain, W = (this as NurbsCurve)?.W };

        public bool IsLinear() => IsLinear(RhinoMath.ZeroTolerance);
        public bool IsLinear(double tolerance) =>
            N >= 2 && !IsClosed && V[0] != V[N - 1] && V.All(p => p.DistanceTo(K.OnSegment(p, V[0], V[N - 1])) <= tolerance);

        public bool IsPlanar() => TryGetPlane(out _);
        public bool TryGetPlane(out Plane plane) => K.FitPlane(V, out plane, RhinoMath.ZeroTolerance);

        public CurveOrientation ClosedCurveOrientation() => ClosedCurveOrientation(Plane.WorldXY);
        public CurveOrientation ClosedCurveOrientation(Plane plane)
        {
            if (!IsClosed) return CurveOrientation.Undefined;
            var a = K.Area(V.Select(plane.Local).ToList());
            return a > 0 ? CurveOrientation.CounterClockwise : a < 0 ? CurveOrientation.Clockwise : CurveOrientation.Undefined;
        }

        public Point3d PointAt(double t) => At(Local(t));
        public Vector3d TangentAt(double t) { int i = Seg(Local(t)); var v = V[i + 1] - V[i]; v.Unitize(); return v; }
        public Point3d PointAtNormalizedLength(double length) => At(LocalAtLength(length * GetLength()));
        public double GetLength() => N < 2 ? 0 : Cumulative()[N - 1];
        public bool LengthParameter(double segmentLength, out double t) { t = Param(LocalAtLength(segmentLength)); return segmentLength >= 0 && segmentLength <= GetLength(); }

        public double[] DivideByLength(double segmentLength, bool includeEnds) => DivideByLength(segmentLength, includeEnds, out _);
        public double[] DivideByLength(double segmentLength, bool includeEnds, out Point3d[] points)
        {
            points = null;
            double len = GetLength(), tol = 1e-9 * Math.Max(len, 1);
            if (!(segmentLength > 0) || len < segmentLength - tol) return null;
            var lengths = new List<double>();
            for (int k = includeEnds ? 0 : 1; k * segmentLength < len - tol; k++) lengths.Add(k * segmentLength);
            if (includeEnds && !IsClosed && Math.Abs(len / segmentLength - Math.Round(len / segmentLength)) * segmentLength <= tol) lengths.Add(len);
            return Divide(lengths, out points);
        }

        public double[] DivideByCount(int segmentCount, bool includeEnds, out Point3d[] points)
        {
            points = null;
            if (segmentCount < 1) return null;
            double len = GetLength();
            int first = includeEnds ? 0 : 1, last = includeEnds && !IsClosed ? segmentCount : segmentCount - 1;
            return Divide(Enumerable.Range(first, Math.Max(last - first + 1, 0)).Select(k => k * len / segmentCount), out points);
        }

        double[] Divide(IEnumerable<double> lengths, out Point3d[] points)
        {
            var s = lengths.Select(LocalAtLength).ToArray();
            points = s.Select(At).ToArray();
            return s.Select(Param).ToArray();
        }

        public PointContainment Contains(Point3d testPoint, Plane plane, double tolerance)
        {
            if (!IsClosed) return PointContainment.Unset;
            var poly = V.Select(plane.Local).ToList();
            var q = plane.Local(testPoint);
            if (K.Distance2d(poly, q) <= tolerance) return PointContainment.Coincident;
            return K.Inside(poly, q) ? PointContainment.Inside : PointContainment.Outside;
        }

        public bool ClosestPoint(Point3d testPoint, out double t) => ClosestPoint(testPoint, out t, 0);
        public bool ClosestPoint(Point3d testPoint, out double t, double maximumDistance)
        {
            double best = testPoint.DistanceTo(V[0]), bs = 0;
            for (int i = 0; i < N - 1; i++)
            {
                var f = K.SegmentParameter(testPoint, V[i], V[i + 1]);
                var d = testPoint.DistanceTo(V[i] + (V[i + 1] - V[i]) * f);
                if (d < best) { best = d; bs = i + f; }
            }
            t = Param(bs);
            return maximumDistance <= 0 || best <= maximumDistance;
        }

        public bool ClosestPoints(Curve otherCurve, out Point3d pointOnThisCurve, out Point3d pointOnOtherCurve)
        {
            pointOnThisCurve = V[0]; pointOnOtherCurve = otherCurve.V[0];
            var best = double.MaxValue;
            for (int i = 0; i < Math.Max(N - 1, 1); i++)
                for (int j = 0; j < Math.Max(otherCurve.N - 1, 1); j++)
                {
                    var (a, b) = K.SegmentSegment(V[i], V[Math.Min(i + 1, N - 1)], otherCurve.V[j], otherCurve.V[Math.Min(j + 1, otherCurve.N - 1)]);
                    if (a.DistanceTo(b) < best) { best = a.DistanceTo(b); pointOnThisCurve = a; pointOnOtherCurve = b; }
                }
            return N > 0 && otherCurve.N > 0;
        }

        public Curve[] Split(IEnumerable<double> t)
        {
            var d = Domain;
            var ts = t.Where(x => x > d.Min && x < d.Max).Append(d.T0).Append(d.T1).OrderBy(x => x).ToList();
            var pieces = Enumerable.Range(0, ts.Count - 1).Where(i => ts[i + 1] - ts[i] > RhinoMath.ZeroTolerance)
                .Select(i => Trim(ts[i], ts[i + 1])).Where(c => c != null).ToArray();
            return pieces.Length == 0 ? null : pieces;
        }

        public Curve Trim(Interval domain) => Trim(domain.T0, domain.T1);
        public Curve Trim(double t0, double t1)
        {
            double s0 = Local(t0), s1 = Local(t1);
            if (t0 > t1) return IsClosed ? With(Sub(s0, N - 1).Concat(Sub(0, s1).Skip(1))) : null;
            return s1 - s0 <= 1e-12 ? null : With(Sub(s0, s1));
        }

        List<Point3d> Sub(double s0, double s1)
        {
            var r = new List<Point3d> { At(s0) };
            for (int k = (int)Math.Floor(s0) + 1; k < s1; k++) r.Add(V[k]);
            r.Add(At(s1));
            return r;
        }

        /// <summary>Next vertex in (t0, t1) where the direction turns by more than the angle whose cosine is given.</summary>
        public bool GetNextDiscontinuity(Continuity continuityType, double t0, double t1, double cosAngleTolerance, double curvatureTolerance, out double t)
        {
            // continuityType and curvatureTolerance are never read here, so only turns in
            // direction count, while Rhino tests the kind of continuity that is asked for.
            t = RhinoMath.UnsetValue;
            for (int k = 1; k < N - 1; k++)
            {
                var tk = Param(k);
                if (tk <= t0 || tk >= t1) continue;
                Vector3d a = V[k] - V[k - 1], b = V[k + 1] - V[k];
                if (!a.Unitize() || !b.Unitize() || a * b < cosAngleTolerance) { t = tk; return true; }
            }
            return false;
        }

        public Curve Extend(CurveEnd side, double length, CurveExtensionStyle style)
        {
            if (IsClosed || N < 2 || side == CurveEnd.None) return null;
            var p = new List<Point3d>(V);
            if (side != CurveEnd.End) { var d = p[0] - p[1]; d.Unitize(); p[0] += d * length; }
            if (side != CurveEnd.Start) { var d = p[N - 1] - p[N - 2]; d.Unitize(); p[N - 1] += d * length; }
            return With(p);
        }

        /// <summary>Drops short segments and merges colinear ones; null when nothing changes.</summary>
        public Curve Simplify(CurveSimplifyOptions options, double distanceTolerance, double angleToleranceRadians)
        {
            // options is never read here, while Rhino's Simplify takes the steps it may use from
            // these flags.
            var m = Merge(V, angleToleranceRadians, distanceTolerance, IsClosed);
            return m.Count == N ? null : With(m);
        }

        internal static List<Point3d> Merge(List<Point3d> p, double angleTolerance, double distanceTolerance, bool seam)
        {
            var r = new List<Point3d>();
            for (int i = 0; i < p.Count; i++)
                if (r.Count == 0 || r[^1].DistanceTo(p[i]) > distanceTolerance) r.Add(p[i]);
                else if (i == p.Count - 1 && r.Count > 1) r[^1] = p[i];
            for (int i = 1; i < r.Count - 1;)
                if (K.Colinear(r[i - 1], r[i], r[i + 1], angleTolerance)) r.RemoveAt(i); else i++;
            if (seam && r.Count > 4 && r[0] == r[^1] && K.Colinear(r[^2], r[0], r[1], angleTolerance)) { r.RemoveAt(0); r[^1] = r[0]; }
            return r;
        }

        /// <summary>
        /// Only the vertex order flips here and the domain stays as it was, while Rhino also turns
        /// a domain [a,b] into [-b,-a].
        /// </summary>
        public bool Reverse() { V.Reverse(); return true; }

        public bool MakeClosed(double tolerance)
        {
            if (IsClosed) return true;
            if (N < 3 || tolerance > 0 && V[0].DistanceTo(V[N - 1]) > tolerance) return false;
            V[N - 1] = V[0];
            return IsClosed;
        }

        /// <summary>Chains curves whose ends meet within the tolerance into polyline curves.</summary>
        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance)
        {
            var pool = inputCurves.Where(c => c != null && c.N > 0).Select(c => (curve: c, pts: c.V.ToList())).ToList();
            var result = new List<Curve>();
            while (pool.Count > 0)
            {
                var (first, chain) = pool[0];
                pool.RemoveAt(0);
                int pieces = 1;
                for (bool grew = true; grew && !(chain.Count > 2 && chain[0].DistanceTo(chain[^1]) <= joinTolerance);)
                {
                    grew = false;
                    for (int i = 0; i < pool.Count && !grew; i++)
                    {
                        var p = pool[i].pts;
                        bool atEnd = chain[^1].DistanceTo(p[0]) <= joinTolerance || chain[^1].DistanceTo(p[^1]) <= joinTolerance;
                        bool atStart = !atEnd && (chain[0].DistanceTo(p[0]) <= joinTolerance || chain[0].DistanceTo(p[^1]) <= joinTolerance);
                        if (!atEnd && !atStart) continue;
                        if (atEnd && chain[^1].DistanceTo(p[0]) > joinTolerance || atStart && chain[0].DistanceTo(p[^1]) > joinTolerance) p.Reverse();
                        if (atEnd) chain.AddRange(p.Skip(1)); else chain.InsertRange(0, p.Take(p.Count - 1));
                        pool.RemoveAt(i); grew = true; pieces++;
                    }
                }
                if (chain.Count > 2 && chain[0].DistanceTo(chain[^1]) <= joinTolerance) chain[^1] = chain[0];
                result.Add(pieces == 1 ? first.DuplicateCurve() : new PolylineCurve(chain));
            }
            return result.ToArray();
        }
    }

    public class NurbsCurve : Curve
    {
        internal NurbsCurve(IEnumerable<Point3d> points) : base(points) { }
        /// <summary>Control point weights (they do not bend the vertex-list curve), null while all are 1; replaced, never written in place, so copies keep their own.</summary>
        internal double[] W;
        public Collections.NurbsCurvePointList Points => new Collections.NurbsCurvePointList(this);
    }

    public class PolylineCurve : Curve
    {
        public PolylineCurve() : base(Array.Empty<Point3d>()) { }
        public PolylineCurve(IEnumerable<Point3d> points) : base(points) { }
        public int PointCount => N;
        public Point3d Point(int index) => V[index];
        public Polyline ToPolyline() => new Polyline(V);
    }

    public class LineCurve : Curve
    {
        /// <summary>
        /// The domain here is 0 to 1, one unit for the single span, while Rhino gives a new
        /// LineCurve the domain 0 to its length.
        /// </summary>
        public LineCurve(Point3d from, Point3d to) : base(new[] { from, to }) { }
    }
}

namespace Rhino.Geometry.Collections
{
    public class NurbsCurvePointList
    {
        readonly NurbsCurve _curve;
        internal NurbsCurvePointList(NurbsCurve curve) { _curve = curve; }
        public int Count => _curve.V.Count;
        public ControlPoint this[int index] => new ControlPoint(_curve.V[index], _curve.W?[index] ?? 1);
        public bool SetPoint(int index, Point3d point, double weight)
        {
            _curve.V[index] = point;
            if (weight == 1 && _curve.W == null) return true;
            _curve.W = _curve.W?.ToArray() ?? Enumerable.Repeat(1.0, Count).ToArray();
            _curve.W[index] = weight;
            return true;
        }
    }
}
