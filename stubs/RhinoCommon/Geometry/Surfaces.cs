// Stand-in for RhinoCommon (Rhino.Geometry): surfaces, breps and meshes.
// A surface is a profile curve swept along a vector (planar faces sweep a line across their rectangle);
// brep faces may be trimmed by planar loops; meshing and closest points are computed on those pieces.
using System.Drawing;
using Xform = Rhino.Geometry.Transform;

namespace Rhino.Geometry
{
    public enum PointFaceRelation { Exterior = 0, Interior = 1, Boundary = 2 }

    public class Surface : GeometryBase
    {
        internal Curve Profile;
        internal Vector3d Direction;
        internal Interval U, W;

        internal Surface(Curve profile, Vector3d direction)
        {
            Profile = profile.DuplicateCurve(); Direction = direction;
            U = Profile.Domain; W = new Interval(0, direction.Length);
        }

        internal Surface(Surface surface) : this(surface.Profile, surface.Direction) { U = surface.U; W = surface.W; }

        internal override IEnumerable<Point3d> Pts => Profile.V.Concat(Profile.V.Select(p => p + Direction));
        internal override void Xf(Xform xform)
        {
            var p0 = Profile.V[0];
            Profile.Xf(xform);
            Direction = xform * (p0 + Direction) - Profile.V[0];
        }

        internal virtual Surface Copy() { var s = (Surface)MemberwiseClone(); s.Profile = Profile.DuplicateCurve(); return s; }
        public override GeometryBase Duplicate() => Copy();

        public static Surface CreateExtrusion(Curve profile, Vector3d direction) => new Surface(profile, direction);
        public Brep ToBrep() => MakeBrep();
        internal virtual Brep MakeBrep() { var b = new Brep(); b.Add(new BrepFace(this, new List<Curve>())); return b; }

        public bool SetDomain(int direction, Interval domain)
        {
            if (!(domain.T0 < domain.T1)) return false;
            if (direction == 0) U = domain; else W = domain;
            return true;
        }

        public Interval Domain(int direction) => direction == 0 ? U : W;
        public bool GetSurfaceSize(out double width, out double height) { width = Profile.GetLength(); height = Direction.Length; return true; }
        double ProfileT(double u) => Profile.Domain.At((u - U.T0) / U.Length);
        public Point3d PointAt(double u, double v) => Profile.PointAt(ProfileT(u)) + Direction * ((v - W.T0) / W.Length);
        public bool FrameAt(double u, double v, out Plane frame)
        {
            frame = new Plane(PointAt(u, v), Profile.TangentAt(ProfileT(u)), Direction);
            return frame.IsValid;
        }
    }

    public class Extrusion : Surface
    {
        readonly bool _cap;
        Extrusion(Curve profile, Vector3d direction, bool cap) : base(profile, direction) { _cap = cap; }

        /// <summary>Extrudes a planar curve along its plane's normal; caps closed curves when asked.</summary>
        public static Extrusion Create(Curve planarCurve, double height, bool cap) =>
            planarCurve.TryGetPlane(out var plane) ? new Extrusion(planarCurve, plane.ZAxis * height, cap && planarCurve.IsClosed) : null;

        internal override Brep MakeBrep()
        {
            var brep = base.MakeBrep();
            if (!_cap) return brep;
            K.FitPlane(Profile.V, out var plane, double.MaxValue);
            var bottom = BrepFace.Planar(plane, Profile, new List<Curve>());
            var topCurve = Profile.DuplicateCurve();
            topCurve.Translate(Direction);
            plane.Translate(Direction);
            var top = BrepFace.Planar(plane, topCurve, new List<Curve>());
            bottom.Flipped = Direction * plane.ZAxis >= 0;
            top.Flipped = !bottom.Flipped;
            brep.Add(bottom); brep.Add(top);
            return brep;
        }
    }

    public class BrepFace : Surface
    {
        [Flags] public enum ShrinkDisableSide { ShrinkAllSides = 0 }

        internal List<Curve> Loops;
        internal bool Flipped;
        internal int Index = -1;

        internal BrepFace(Surface surface, List<Curve> loops) : base(surface) { Loops = loops; }

        internal static BrepFace Planar(Plane plane, Curve outer, IEnumerable<Curve> holes)
        {
            var loops = holes.Prepend(outer).Select(c => c.DuplicateCurve()).ToList();
            var uv = loops.SelectMany(l => l.V).Select(plane.Local).ToList();
            double u0 = uv.Min(p => p.u), u1 = uv.Max(p => p.u), v0 = uv.Min(p => p.v), v1 = uv.Max(p => p.v);
            var rect = new Surface(new LineCurve(plane.PointAt(u0, v0), plane.PointAt(u1, v0)), plane.YAxis * (v1 - v0))
                { U = new Interval(u0, u1), W = new Interval(v0, v1) };
            return new BrepFace(rect, loops);
        }

        internal override IEnumerable<Point3d> Pts => Loops.Count > 0 ? Loops.SelectMany(l => l.V) : base.Pts;
        internal override void Xf(Xform xform) { base.Xf(xform); Loops.ForEach(l => l.Xf(xform)); }
        internal override Surface Copy() { var f = (BrepFace)base.Copy(); f.Loops = Loops.Select(l => l.DuplicateCurve()).ToList(); return f; }

        Plane LoopPlane { get { K.FitPlane(Loops[0].V, out var p, double.MaxValue); return p; } }
        List<List<Point3d>> Rings => Loops.Select(l => l.V.Take(l.N - 1).ToList()).ToList();

        public int SurfaceIndex => Index;
        /// <summary>
        /// The duplicateMeshes argument is not read, and no render meshes are copied, whereas
        /// RhinoCommon's DuplicateFace copies the face's cached meshes when it is true.
        /// </summary>
        public Brep DuplicateFace(bool duplicateMeshes) { var b = new Brep(); b.Add((BrepFace)Copy()); return b; }

        /// <summary>Shrinks a trimmed face's surface to the rectangle around its loops.</summary>
        public bool ShrinkFace(ShrinkDisableSide disableSide)
        {
            // The disableSide argument is not read, so every side is shrunk to the rectangle
            // around the loops; RhinoCommon's ShrinkFace can leave chosen sides unshrunk.
            if (Loops.Count == 0) return true;
            var f = Planar(LoopPlane, Loops[0], Loops.Skip(1));
            Profile = f.Profile; Direction = f.Direction; U = f.U; W = f.W;
            return true;
        }

        public PointFaceRelation IsPointOnFace(double u, double v, double tolerance)
        {
            if (u < U.Min || u > U.Max || v < W.Min || v > W.Max) return PointFaceRelation.Exterior;
            if (Loops.Count == 0) return PointFaceRelation.Interior;
            var plane = LoopPlane;
            var q = plane.Local(PointAt(u, v));
            var rings = Rings.Select(r => r.Select(plane.Local).ToList()).ToList();
            if (rings.Any(r => K.Distance2d(r, q) <= tolerance)) return PointFaceRelation.Boundary;
            return K.Inside(rings[0], q) && !rings.Skip(1).Any(r => K.Inside(r, q)) ? PointFaceRelation.Interior : PointFaceRelation.Exterior;
        }

        internal Point3d Closest(Point3d p)
        {
            if (Loops.Count > 0) return K.ClosestOnRegion(LoopPlane, Rings, p);
            var v = Profile.V;
            return Enumerable.Range(0, v.Count - 1).Select(i =>
                {
                    var plane = new Plane(v[i], v[i + 1] - v[i], Direction);
                    return plane.IsValid
                        ? K.ClosestOnRegion(plane, new List<List<Point3d>> { new() { v[i], v[i + 1], v[i + 1] + Direction, v[i] + Direction } }, p)
                        : K.OnSegment(p, v[i], v[i + 1]);
                }).DefaultIfEmpty(v[0]).MinBy(x => x.DistanceTo(p));
        }

        internal Mesh ToMesh()
        {
            var m = new Mesh();
            if (Loops.Count > 0)
            {
                var plane = LoopPlane;
                var rings = Rings;
                m.Vx.AddRange(rings.SelectMany(r => r));
                m.F.AddRange(K.Triangulate(rings.Select(r => r.Select(plane.Local).ToList()).ToList()));
            }
            else
            {
                foreach (var p in Profile.V) { m.Vx.Add(p); m.Vx.Add(p + Direction); }
                for (int i = 0; i < Profile.N - 1; i++) m.F.Add(new[] { 2 * i, 2 * i + 2, 2 * i + 3, 2 * i + 1 });
            }
            if (Flipped) m.F.ForEach(Array.Reverse);
            return m;
        }
    }

    public class Brep : GeometryBase
    {
        internal List<BrepFace> F = new List<BrepFace>();
        internal void Add(BrepFace face) { face.Index = F.Count; F.Add(face); }

        internal override IEnumerable<Point3d> Pts => F.SelectMany(f => f.Pts);
        internal override void Xf(Xform xform) => F.ForEach(f => f.Xf(xform));
        /// <summary>
        /// Only checks that the brep has at least one face, whereas RhinoCommon's Brep.IsValid also
        /// checks its topology and geometry.
        /// </summary>
        public override bool IsValid => F.Count > 0;
        public override GeometryBase Duplicate() => DuplicateBrep();

        public Brep DuplicateBrep() { var b = new Brep(); b.Append(this); return b; }
        public Collections.BrepFaceList Faces => new Collections.BrepFaceList(this);
        public Collections.BrepSurfaceList Surfaces => new Collections.BrepSurfaceList(this);

        public static Brep[] CreatePlanarBreps(Curve inputLoop, double tolerance) => CreatePlanarBreps(new[] { inputLoop }, tolerance);

        /// <summary>One brep per outer loop, trimmed by the loops nested in it.</summary>
        public static Brep[] CreatePlanarBreps(IEnumerable<Curve> inputLoops, double tolerance)
        {
            var breps = K.Regions(inputLoops, tolerance).Select(r => { var b = new Brep(); b.Add(BrepFace.Planar(r.plane, r.outer, r.holes)); return b; }).ToArray();
            return breps.Length == 0 ? null : breps;
        }

        public void Flip() => F.ForEach(f => f.Flipped = !f.Flipped);
        public void Append(Brep other) { foreach (var f in other.F) Add((BrepFace)f.Copy()); }
        public Point3d ClosestPoint(Point3d testPoint) =>
            F.Select(f => f.Closest(testPoint)).DefaultIfEmpty(Point3d.Unset).MinBy(p => p.DistanceTo(testPoint));
    }

    public class MeshingParameters
    {
        MeshingParameters() { }
        /// <summary>
        /// Both presets are identical empty objects, and CreateFromBrep does not read its
        /// parameters; in RhinoCommon these presets give meshes of different density.
        /// </summary>
        public static MeshingParameters FastRenderMesh { get; } = new MeshingParameters();
        public static MeshingParameters Minimal { get; } = new MeshingParameters();
    }

    public class Mesh : GeometryBase
    {
        internal List<Point3d> Vx = new List<Point3d>();
        internal List<int[]> F = new List<int[]>();
        internal List<Color> Colors = new List<Color>();
        internal List<Vector3d> N = new List<Vector3d>();

        public Mesh() { }
        internal override IEnumerable<Point3d> Pts => Vx;
        internal override void Xf(Xform xform) { for (int i = 0; i < Vx.Count; i++) Vx[i] = xform * Vx[i]; if (N.Count > 0) Normals.ComputeNormals(); }
        /// <summary>
        /// Only checks that there is a face and that every face index names an existing vertex,
        /// whereas RhinoCommon's Mesh.IsValid checks more than this.
        /// </summary>
        public override bool IsValid => F.Count > 0 && F.All(f => f.All(i => i >= 0 && i < Vx.Count));
        public override GeometryBase Duplicate() => DuplicateMesh();

        public Collections.MeshVertexList Vertices => new Collections.MeshVertexList(this);
        public Collections.MeshVertexColorList VertexColors => new Collections.MeshVertexColorList(this);
        public Collections.MeshFaceList Faces => new Collections.MeshFaceList(this);
        public Collections.MeshVertexNormalList Normals => new Collections.MeshVertexNormalList(this);

        /// <summary>Drops the vertices (with their colours and normals) that no face uses.</summary>
        public bool Compact()
        {
            var compacted = OfFaces(F);
            (Vx, F, Colors, N) = (compacted.Vx, compacted.F, compacted.Colors, compacted.N);
            return true;
        }

        /// <summary>A mesh of the given faces and only the vertices (with their colours and normals) that they use.</summary>
        Mesh OfFaces(IEnumerable<int[]> faces)
        {
            var used = faces.SelectMany(f => f).Distinct().OrderBy(i => i).ToList();
            var map = used.Select((v, k) => (v, k)).ToDictionary(x => x.v, x => x.k);
            return new Mesh
            {
                Vx = used.Select(i => Vx[i]).ToList(), F = faces.Select(f => f.Select(i => map[i]).ToArray()).ToList(),
                Colors = Colors.Count == Vx.Count ? used.Select(i => Colors[i]).ToList() : new List<Color>(),
                N = N.Count == Vx.Count ? used.Select(i => N[i]).ToList() : new List<Vector3d>()
            };
        }

        /// <summary>One mesh per brep face.</summary>
        public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters) => brep.F.Select(f => f.ToMesh()).ToArray();

        public void Append(Mesh other)
        {
            // Vertex normals of the other mesh are not appended, unlike RhinoCommon's Mesh.Append.
            // Colours are kept only when both meshes have one per vertex. Otherwise all colours
            // are cleared.
            bool colors = Colors.Count == Vx.Count && other.Colors.Count == other.Vx.Count;
            int offset = Vx.Count;
            Vx.AddRange(other.Vx);
            F.AddRange(other.F.Select(f => f.Select(i => i + offset).ToArray()));
            if (colors) Colors.AddRange(other.Colors); else Colors.Clear();
        }

        public Mesh DuplicateMesh() => new Mesh { Vx = new List<Point3d>(Vx), F = F.Select(f => (int[])f.Clone()).ToList(), Colors = new List<Color>(Colors), N = new List<Vector3d>(N) };

        /// <summary>Groups faces that share vertices.</summary>
        public Mesh[] SplitDisjointPieces()
        {
            var root = Enumerable.Range(0, Vx.Count).ToArray();
            int Find(int i) => root[i] == i ? i : root[i] = Find(root[i]);
            foreach (var f in F) foreach (var i in f) root[Find(i)] = Find(f[0]);
            return F.GroupBy(f => Find(f[0])).Select(OfFaces).ToArray();
        }

        /// <summary>The closest point on the mesh's faces to each point.</summary>
        public Point3d[] PullPointsToMesh(IEnumerable<Point3d> points) => points.Select(p => F
            .SelectMany(f => Enumerable.Range(1, f.Length - 2).Select(k => new List<Point3d> { Vx[f[0]], Vx[f[k]], Vx[f[k + 1]] }))
            .Select(t => { var pl = new Plane(t[0], t[1] - t[0], t[2] - t[0]); return pl.IsValid ? K.ClosestOnRegion(pl, new() { t }, p) : t[0]; })
            .DefaultIfEmpty(Point3d.Unset).MinBy(q => q.DistanceTo(p))).ToArray();
    }

    public class AreaMassProperties
    {
        AreaMassProperties() { }
        public double Area { get; private set; }

        /// <summary>Area of a closed planar curve (half the length of its Newell vector).</summary>
        public static AreaMassProperties Compute(Curve closedPlanarCurve)
        {
            if (!closedPlanarCurve.IsClosed || !closedPlanarCurve.IsPlanar()) return null;
            var v = closedPlanarCurve.V;
            var n = Vector3d.Zero;
            for (int i = 1; i < v.Count - 1; i++) n += Vector3d.Cross(v[i] - v[0], v[i + 1] - v[0]);
            return new AreaMassProperties { Area = n.Length / 2 };
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class MeshVertexList
    {
        readonly Mesh _mesh;
        internal MeshVertexList(Mesh mesh) { _mesh = mesh; }
        public int Count => _mesh.Vx.Count;
        public Point3f this[int index] { get { var p = _mesh.Vx[index]; return new Point3f((float)p.X, (float)p.Y, (float)p.Z); } }
        public bool SetVertex(int index, Point3d vertex) { _mesh.Vx[index] = vertex; return true; }
        public int Add(double x, double y, double z) { _mesh.Vx.Add(new Point3d(x, y, z)); return _mesh.Vx.Count - 1; }
    }

    public class MeshFaceList
    {
        readonly Mesh _mesh;
        internal MeshFaceList(Mesh mesh) { _mesh = mesh; }
        public int AddFace(int vertex1, int vertex2, int vertex3) { _mesh.F.Add(new[] { vertex1, vertex2, vertex3 }); return _mesh.F.Count - 1; }
    }

    public class MeshVertexNormalList
    {
        readonly Mesh _mesh;
        internal MeshVertexNormalList(Mesh mesh) { _mesh = mesh; }

        /// <summary>Each vertex normal is the unitized sum of the normals of the faces around it.</summary>
        public bool ComputeNormals()
        {
            var v = _mesh.Vx;
            var n = v.Select(_ => Vector3d.Zero).ToList();
            foreach (var f in _mesh.F)
            {
                var faceNormal = Vector3d.Cross(v[f[1]] - v[f[0]], v[f[f.Length - 1]] - v[f[0]]);
                foreach (var i in f) n[i] += faceNormal;
            }
            _mesh.N = n.Select(x => { x.Unitize(); return x; }).ToList();
            return true;
        }
    }

    public class MeshVertexColorList
    {
        readonly Mesh _mesh;
        internal MeshVertexColorList(Mesh mesh) { _mesh = mesh; }
        public bool CreateMonotoneMesh(Color baseColor)
        {
            _mesh.Colors = _mesh.Vx.Select(_ => baseColor).ToList();
            return true;
        }
    }

    public class BrepFaceList : IEnumerable<BrepFace>
    {
        readonly Brep _brep;
        internal BrepFaceList(Brep brep) { _brep = brep; }
        public IEnumerator<BrepFace> GetEnumerator() => _brep.F.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BrepSurfaceList
    {
        readonly Brep _brep;
        internal BrepSurfaceList(Brep brep) { _brep = brep; }
        public Surface this[int index] => new Surface(_brep.F[index]);
    }
}
