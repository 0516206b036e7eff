// Stand-in for RhinoCommon (Rhino.Collections, Rhino.Geometry): point lists and polylines.
using System.Collections.ObjectModel;
using Rhino.Geometry;

namespace Rhino.Collections
{
    public class RhinoList<T> : Collection<T>
    {
        public RhinoList() : base(new List<T>()) { }
        public void AddRange(IEnumerable<T> collection) => ((List<T>)Items).AddRange(collection);
        public void Reverse() => ((List<T>)Items).Reverse();
    }

    public class Point3dList : RhinoList<Point3d>
    {
        public BoundingBox BoundingBox => new BoundingBox(this);
        public void Transform(Transform xform)
        {
            for (int i = 0; i < Count; i++) this[i] = xform * this[i];
        }
    }
}

namespace Rhino.Geometry
{
    public class Polyline : Rhino.Collections.Point3dList
    {
        public Polyline() { }
        public Polyline(IEnumerable<Point3d> collection) => AddRange(collection);

        /// <summary>At least one segment, valid points, no zero-length segments; closed ones need three segments.</summary>
        public bool IsValid => Count >= 2 && this.All(p => p.IsValid) && Enumerable.Range(1, Count - 1).All(i => this[i] != this[i - 1])
            && !(Count == 3 && this[0] == this[2]);
        public bool IsClosed => Count >= 4 && this[0] == this[Count - 1];
        public double Length => ToPolylineCurve().GetLength();
        public int SegmentCount => Math.Max(Count - 1, 0);
        public Line SegmentAt(int index) => new Line(this[index], this[index + 1]);
        public Polyline Duplicate() => new Polyline(this);

        /// <summary>Removes vertices between colinear segments; returns how many were removed.</summary>
        public int MergeColinearSegments(double angleTolerance, bool includeSeam)
        {
            var merged = Curve.Merge(this.ToList(), angleTolerance, 0, includeSeam);
            int removed = Count - merged.Count;
            Clear(); AddRange(merged);
            return removed;
        }

        public NurbsCurve ToNurbsCurve() => new NurbsCurve(this);
        public PolylineCurve ToPolylineCurve() => new PolylineCurve(this);
    }
}
