// Stand-in for RhinoCommon (Rhino.Geometry): hatches, point clouds, dots, text and the other geometry kinds the project uses.
using Rhino.DocObjects;
using Xform = Rhino.Geometry.Transform;

namespace Rhino.Geometry
{
    public class Hatch : GeometryBase
    {
        internal Curve Outer;
        internal List<Curve> Inner;

        internal override IEnumerable<Point3d> Pts => Outer.V.Concat(Inner.SelectMany(c => c.V));
        internal override void Xf(Xform xform) { Outer.Xf(xform); Inner.ForEach(c => c.Xf(xform)); }
        public override bool IsValid => Outer.IsValid;
        public override GeometryBase Duplicate() => new Hatch { Outer = Outer.DuplicateCurve(), Inner = Inner.Select(c => c.DuplicateCurve()).ToList() };

        /// <summary>
        /// This stub ignores pattern index, rotation and scale; Rhino's hatches carry them.
        /// </summary>
        public static Hatch[] Create(Curve curve, int hatchPatternIndex, double rotationRadians, double scale, double tolerance) =>
            Create(new[] { curve }, hatchPatternIndex, rotationRadians, scale, tolerance);

        /// <summary>One hatch per outer loop, with the closed curves nested directly in it as holes.</summary>
        public static Hatch[] Create(IEnumerable<Curve> curves, int hatchPatternIndex, double rotationRadians, double scale, double tolerance) =>
            K.Regions(curves, tolerance).Select(r => new Hatch { Outer = r.outer.DuplicateCurve(), Inner = r.holes.Select(c => c.DuplicateCurve()).ToList() }).ToArray();
    }

    public class PointCloud : GeometryBase
    {
        List<Point3d> _points;
        public PointCloud(IEnumerable<Point3d> points) { _points = points.ToList(); }
        internal override IEnumerable<Point3d> Pts => _points;
        internal override void Xf(Xform xform) => _points = _points.Select(p => xform * p).ToList();
        public override GeometryBase Duplicate() => new PointCloud(_points);
        public int ClosestPoint(Point3d testPoint) => _points.Count == 0 ? -1 : Enumerable.Range(0, _points.Count).MinBy(i => _points[i].DistanceTo(testPoint));
        public Point3d PointAt(int index) => _points[index];
    }

    public class TextDot : GeometryBase
    {
        internal Point3d Point;
        /// <summary>
        /// The text is dropped in this stub; Rhino's TextDot keeps it in its Text property.
        /// </summary>
        public TextDot(string text, Point3d location) { Point = location; }
        internal override IEnumerable<Point3d> Pts => new[] { Point };
        internal override void Xf(Xform xform) => Point = xform * Point;
    }

    public abstract class AnnotationBase : GeometryBase
    {
        public Plane Plane { get; set; }
        public string PlainText { get; internal set; }
        public double TextHeight { get; set; } = 1;
        public double DimensionScale { get; set; } = 1;
        public Font Font { get; set; } = new Font("Arial");
        public TextHorizontalAlignment TextHorizontalAlignment { get; set; }
        /// <summary>
        /// Both setters here change nothing and report success; in Rhino they set the font style.
        /// </summary>
        public bool SetBold(bool set_on) => true;
        public bool SetItalic(bool set_on) => true;
        internal override IEnumerable<Point3d> Pts => new[] { Plane.Origin };
        internal override void Xf(Xform xform) { var p = Plane; p.Transform(xform); Plane = p; }
    }

    public class TextEntity : AnnotationBase
    {
        TextEntity() { }
        public TextJustification Justification { get; set; }
        public TextOrientation TextOrientation { get; set; }

        /// <summary>
        /// Style, wrapping and width are ignored in this stub; Rhino lays the text out by them.
        /// </summary>
        public static TextEntity Create(string text, Plane plane, DimensionStyle style, bool wrapped, double rectWidth, double rotationRadians)
        {
            var p = plane;
            p.Transform(Xform.Rotation(rotationRadians, plane.ZAxis, plane.Origin));
            return new TextEntity { PlainText = text, Plane = p };
        }
    }

    public enum TextJustification { Center = 2 }

    public class SubD : GeometryBase
    {
        public SubD() { }
        internal override IEnumerable<Point3d> Pts => Enumerable.Empty<Point3d>();
        internal override void Xf(Xform xform) { }
    }

    /// <summary>A point object as the document stores it.</summary>
    class Point : GeometryBase
    {
        internal Point3d Location;
        internal Point(Point3d location) { Location = location; }
        internal override IEnumerable<Point3d> Pts => new[] { Location };
        internal override void Xf(Xform xform) => Location = xform * Location;
    }
}
