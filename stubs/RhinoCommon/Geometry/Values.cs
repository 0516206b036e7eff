// Stand-in for RhinoCommon (Rhino.Geometry): value types (lines, planes, transforms, intervals, boxes) with real maths.
namespace Rhino.Geometry
{
    public struct Interval
    {
        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
        public double T0 { get; set; }
        public double T1 { get; set; }
        public double Min => Math.Min(T0, T1);
        public double Max => Math.Max(T0, T1);
        public double Mid => (T0 + T1) / 2;
        public double Length => T1 - T0;
        /// <summary>
        /// Unset and IsValid are internal here, whereas RhinoCommon's Interval exposes both
        /// publicly.
        /// </summary>
        internal static Interval Unset => new Interval(RhinoMath.UnsetValue, RhinoMath.UnsetValue);
        internal bool IsValid => RhinoMath.IsValidDouble(T0) && RhinoMath.IsValidDouble(T1);
        /// <summary>
        /// Internal here. RhinoCommon's public form is ParameterAt, giving T0 + s·(T1 − T0).
        /// </summary>
        internal double At(double s) => T0 + s * Length;
        public bool IsIncreasing => IsValid && T0 < T1;
        public bool IsDecreasing => IsValid && T0 > T1;
        public void Swap() => (T0, T1) = (T1, T0);
    }

    public struct Line
    {
        public Line(Point3d from, Point3d to) { From = from; To = to; }
        public Point3d From { get; set; }
        public Point3d To { get; set; }
        public double Length => From.DistanceTo(To);
        public static Line Unset => new Line(Point3d.Unset, Point3d.Unset);
        public bool Transform(Transform xform) { From = xform * From; To = xform * To; return true; }
        public NurbsCurve ToNurbsCurve() => new NurbsCurve(new[] { From, To });
    }

    public struct Plane
    {
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            var x = xDirection; x.Unitize();
            var z = Vector3d.Cross(x, yDirection);
            if (!z.Unitize()) { this = Unset; return; }
            Origin = origin; XAxis = x; ZAxis = z; YAxis = Vector3d.Cross(z, x);
        }

        public Plane(Point3d origin, Point3d xPoint, Point3d yPoint) : this(origin, xPoint - origin, yPoint - origin) { }

        public Point3d Origin { get; set; }
        public Vector3d XAxis { get; set; }
        public Vector3d YAxis { get; set; }
        public Vector3d ZAxis { get; set; }
        public Vector3d Normal => ZAxis;
        public bool IsValid => Origin.IsValid && XAxis.IsValid && YAxis.IsValid && Math.Abs(ZAxis.Length - 1) < 1e-6;
        public static Plane WorldXY => new Plane { Origin = Point3d.Origin, XAxis = Vector3d.XAxis, YAxis = Vector3d.YAxis, ZAxis = Vector3d.ZAxis };
        public static Plane Unset => new Plane { Origin = Point3d.Unset, XAxis = Vector3d.Unset, YAxis = Vector3d.Unset, ZAxis = Vector3d.Unset };

        /// <summary>Signed distance along the normal.</summary>
        public double DistanceTo(Point3d testPoint) => (testPoint - Origin) * ZAxis;

        public bool Transform(Transform xform)
        {
            var o = xform * Origin;
            this = new Plane(o, xform * (Origin + XAxis) - o, xform * (Origin + YAxis) - o);
            return IsValid;
        }

        public bool Translate(Vector3d delta) { Origin += delta; return true; }

        internal Point3d PointAt(double u, double v) => Origin + XAxis * u + YAxis * v;
        internal (double u, double v) Local(Point3d p) { var d = p - Origin; return (d * XAxis, d * YAxis); }

        public override bool Equals(object obj) => obj is Plane p && this == p;
        public override int GetHashCode() => HashCode.Combine(Origin, ZAxis.X, ZAxis.Y, ZAxis.Z);
        public static bool operator ==(Plane a, Plane b) =>
            a.Origin == b.Origin && new Point3d(a.XAxis) == new Point3d(b.XAxis) && new Point3d(a.YAxis) == new Point3d(b.YAxis) && new Point3d(a.ZAxis) == new Point3d(b.ZAxis);
        public static bool operator !=(Plane a, Plane b) => !(a == b);
    }

    /// <summary>A 4x4 matrix, row-major (Mrc), translation in M03/M13/M23.</summary>
    public struct Transform
    {
        public double M00 { get; set; } public double M01 { get; set; } public double M02 { get; set; } public double M03 { get; set; }
        public double M10 { get; set; } public double M11 { get; set; } public double M12 { get; set; } public double M13 { get; set; }
        public double M20 { get; set; } public double M21 { get; set; } public double M22 { get; set; } public double M23 { get; set; }
        public double M30 { get; set; } public double M31 { get; set; } public double M32 { get; set; } public double M33 { get; set; }

        double this[int r, int c]
        {
            get => (r * 4 + c) switch
            {
                0 => M00, 1 => M01, 2 => M02, 3 => M03, 4 => M10, 5 => M11, 6 => M12, 7 => M13,
                8 => M20, 9 => M21, 10 => M22, 11 => M23, 12 => M30, 13 => M31, 14 => M32, _ => M33
            };
            set
            {
                switch (r * 4 + c)
                {
                    case 0: M00 = value; break; case 1: M01 = value; break; case 2: M02 = value; break; case 3: M03 = value; break;
                    case 4: M10 = value; break; case 5: M11 = value; break; case 6: M12 = value; break; case 7: M13 = value; break;
                    case 8: M20 = value; break; case 9: M21 = value; break; case 10: M22 = value; break; case 11: M23 = value; break;
                    case 12: M30 = value; break; case 13: M31 = value; break; case 14: M32 = value; break; default: M33 = value; break;
                }
            }
        }

        static Transform Linear(Func<int, int, double> m, Vector3d t)
        {
            var x = new Transform { M03 = t.X, M13 = t.Y, M23 = t.Z, M33 = 1 };
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++) x[r, c] = m(r, c);
            return x;
        }

        static double C(Vector3d v, int i) => i == 0 ? v.X : i == 1 ? v.Y : v.Z;

        public static Transform Identity => Linear((r, c) => r == c ? 1 : 0, Vector3d.Zero);
        public static Transform Translation(Vector3d motion) => Linear((r, c) => r == c ? 1 : 0, motion);

        public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            var k = rotationAxis; k.Unitize();
            double cos = Math.Cos(angleRadians), sin = Math.Sin(angleRadians);
            double[,] cross = { { 0, -k.Z, k.Y }, { k.Z, 0, -k.X }, { -k.Y, k.X, 0 } };
            var x = Linear((r, c) => (r == c ? cos : 0) + sin * cross[r, c] + (1 - cos) * C(k, r) * C(k, c), Vector3d.Zero);
            return Translation(new Vector3d(rotationCenter)) * x * Translation(-new Vector3d(rotationCenter));
        }

        public static Transform PlaneToPlane(Plane plane0, Plane plane1)
        {
            Vector3d[] a = { plane0.XAxis, plane0.YAxis, plane0.ZAxis }, b = { plane1.XAxis, plane1.YAxis, plane1.ZAxis };
            var x = Linear((r, c) => C(b[0], r) * C(a[0], c) + C(b[1], r) * C(a[1], c) + C(b[2], r) * C(a[2], c), Vector3d.Zero);
            return Translation(new Vector3d(plane1.Origin)) * x * Translation(-new Vector3d(plane0.Origin));
        }

        public static Transform Mirror(Plane mirrorPlane)
        {
            var n = mirrorPlane.ZAxis; n.Unitize();
            var d = new Vector3d(mirrorPlane.Origin) * n;
            return Linear((r, c) => (r == c ? 1 : 0) - 2 * C(n, r) * C(n, c), n * (2 * d));
        }

        public static Transform operator *(Transform a, Transform b)
        {
            var x = new Transform();
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    x[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
            return x;
        }

        public static Point3d operator *(Transform m, Point3d p)
        {
            double w = m.M30 * p.X + m.M31 * p.Y + m.M32 * p.Z + m.M33;
            if (w == 0) w = 1;
            return new Point3d((m.M00 * p.X + m.M01 * p.Y + m.M02 * p.Z + m.M03) / w,
                (m.M10 * p.X + m.M11 * p.Y + m.M12 * p.Z + m.M13) / w, (m.M20 * p.X + m.M21 * p.Y + m.M22 * p.Z + m.M23) / w);
        }

        /// <summary>The linear part applied to a direction.</summary>
        internal Vector3d Apply(Vector3d v) => new Vector3d(M00 * v.X + M01 * v.Y + M02 * v.Z, M10 * v.X + M11 * v.Y + M12 * v.Z, M20 * v.X + M21 * v.Y + M22 * v.Z);
    }

    public struct BoundingBox
    {
        public BoundingBox(double minX, double minY, double minZ, double maxX, double maxY, double maxZ)
            : this(new Point3d(minX, minY, minZ), new Point3d(maxX, maxY, maxZ)) { }
        public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }

        internal BoundingBox(IEnumerable<Point3d> points)
        {
            this = Empty;
            foreach (var p in points.Where(p => p.IsValid))
                if (!IsValid) { Min = p; Max = p; }
                else
                {
                    Min = new Point3d(Math.Min(Min.X, p.X), Math.Min(Min.Y, p.Y), Math.Min(Min.Z, p.Z));
                    Max = new Point3d(Math.Max(Max.X, p.X), Math.Max(Max.Y, p.Y), Math.Max(Max.Z, p.Z));
                }
        }

        public static BoundingBox Empty => new BoundingBox(Point3d.Unset, Point3d.Unset);
        public Point3d Min { get; set; }
        public Point3d Max { get; set; }
        public bool IsValid => Min.IsValid && Max.IsValid && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;

        /// <summary>Corners 0..3 at Min.Z counter-clockwise from Min, 4..7 the same at Max.Z.</summary>
        public Point3d[] GetCorners()
        {
            Point3d a = Min, b = Max;
            return new[] { a, new Point3d(b.X, a.Y, a.Z), new Point3d(b.X, b.Y, a.Z), new Point3d(a.X, b.Y, a.Z),
                new Point3d(a.X, a.Y, b.Z), new Point3d(b.X, a.Y, b.Z), b, new Point3d(a.X, b.Y, b.Z) };
        }

        public void Union(BoundingBox other)
        {
            if (!other.IsValid) return;
            this = IsValid ? new BoundingBox(GetCorners().Concat(other.GetCorners())) : other;
        }

        /// <summary>Becomes the world-aligned box of its transformed corners.</summary>
        public bool Transform(Transform xform)
        {
            if (IsValid) this = new BoundingBox(GetCorners().Select(p => xform * p));
            return IsValid;
        }

        public override string ToString() => $"{Min} to {Max}";
    }

    public struct Box
    {
        public Box(BoundingBox bbox) : this(Plane.WorldXY, bbox) { }
        internal Box(Plane plane, BoundingBox local)
        {
            Plane = plane;
            X = new Interval(local.Min.X, local.Max.X); Y = new Interval(local.Min.Y, local.Max.Y); Z = new Interval(local.Min.Z, local.Max.Z);
        }

        public Plane Plane { get; set; }
        public Interval X { get; set; }
        public Interval Y { get; set; }
        /// <summary>
        /// Internal here, though RhinoCommon's Box exposes its Z interval publicly.
        /// </summary>
        internal Interval Z { get; set; }
        public Point3d Center => At(X.Mid, Y.Mid, Z.Mid);
        Point3d At(double x, double y, double z) => Plane.PointAt(x, y) + Plane.ZAxis * z;

        public Point3d[] GetCorners()
        {
            var box = this;
            return new BoundingBox(new Point3d(X.Min, Y.Min, Z.Min), new Point3d(X.Max, Y.Max, Z.Max)).GetCorners().Select(c => box.At(c.X, c.Y, c.Z)).ToArray();
        }

        public bool Transform(Transform xform)
        {
            var o = xform * Plane.Origin;
            Vector3d x = xform * (Plane.Origin + Plane.XAxis) - o, y = xform * (Plane.Origin + Plane.YAxis) - o, z = xform * (Plane.Origin + Plane.ZAxis) - o;
            X = new Interval(X.T0 * x.Length, X.T1 * x.Length);
            Y = new Interval(Y.T0 * y.Length, Y.T1 * y.Length);
            Z = new Interval(Z.T0 * z.Length, Z.T1 * z.Length);
            Plane = new Plane(o, x, y);
            return Plane.IsValid;
        }
    }

    public struct Rectangle3d
    {
        public Rectangle3d(Plane plane, Point3d cornerA, Point3d cornerB)
        {
            Plane = plane;
            var (ua, va) = plane.Local(cornerA);
            var (ub, vb) = plane.Local(cornerB);
            X = new Interval(ua, ub); Y = new Interval(va, vb);
        }

        public Rectangle3d(Plane plane, Interval width, Interval height) { Plane = plane; X = width; Y = height; }

        public Plane Plane { get; set; }
        /// <summary>
        /// Internal here, whereas RhinoCommon's Rectangle3d exposes its X and Y intervals publicly.
        /// </summary>
        internal Interval X { get; set; }
        internal Interval Y { get; set; }
        public static Rectangle3d Unset => new Rectangle3d { Plane = Plane.Unset, X = Interval.Unset, Y = Interval.Unset };
        public bool IsValid => Plane.IsValid && X.IsValid && Y.IsValid;
        public double Width => Math.Abs(X.Length);
        public double Height => Math.Abs(Y.Length);

        /// <summary>0 = (x0, y0), 1 = (x1, y0), 2 = (x1, y1), 3 = (x0, y1).</summary>
        public Point3d Corner(int index) => Plane.PointAt(index == 1 || index == 2 ? X.T1 : X.T0, index < 2 ? Y.T0 : Y.T1);

        public NurbsCurve ToNurbsCurve() => new NurbsCurve(new[] { 0, 1, 2, 3, 0 }.Select(Corner));
    }

    public struct Circle
    {
        internal const int Samples = 64;
        public Circle(Plane plane, double radius) { Plane = plane; Radius = radius; }
        /// <summary>
        /// Internal here, whereas RhinoCommon's Circle exposes Plane and Radius publicly.
        /// </summary>
        internal Plane Plane { get; set; }
        internal double Radius { get; set; }

        /// <summary>The circle sampled into a closed polyline of <see cref="Samples"/> segments.</summary>
        public NurbsCurve ToNurbsCurve()
        {
            // RhinoCommon gives an exact rational circle, but this stub gives an inscribed 64-gon.
            // Its length is therefore short, about 6.2807·r instead of 2πr ≈ 6.2832·r.
            var p = Plane; var r = Radius;
            return new NurbsCurve(Enumerable.Range(0, Samples + 1).Select(i => i == Samples ? 0 : 2 * Math.PI * i / Samples)
                .Select(a => p.PointAt(r * Math.Cos(a), r * Math.Sin(a))));
        }
    }
}
