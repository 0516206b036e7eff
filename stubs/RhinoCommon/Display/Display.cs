// Stand-in for RhinoCommon (Rhino.Display): conduits, views and a display pipeline that records each draw call
// (method, kind of geometry, first colour argument, thickness) instead of drawing.
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.Display
{
    public class DisplayConduit
    {
        internal static readonly List<DisplayConduit> Registered = new List<DisplayConduit>();
        protected DisplayConduit() { }

        /// <summary>Enabling registers the conduit with every view's redraw; disabling removes it.</summary>
        public bool Enabled
        {
            get => Registered.Contains(this);
            set { if (value == Enabled) return; if (value) Registered.Add(this); else Registered.Remove(this); }
        }

        protected virtual void CalculateBoundingBox(CalculateBoundingBoxEventArgs e) { }
        protected virtual void PreDrawObjects(DrawEventArgs e) { }

        /// <summary>
        /// Only these two conduit channels run in this stub; Rhino also calls later ones such as
        /// PostDrawObjects and DrawForeground.
        /// </summary>
        internal static void DrawAll(DisplayPipeline pipeline)
        {
            foreach (var conduit in Registered.ToList())
            {
                conduit.CalculateBoundingBox(new CalculateBoundingBoxEventArgs(pipeline));
                conduit.PreDrawObjects(new DrawEventArgs(pipeline));
            }
        }
    }

    public class DrawEventArgs : EventArgs
    {
        internal DrawEventArgs(DisplayPipeline display) { Display = display; }
        public DisplayPipeline Display { get; }
    }

    public class CalculateBoundingBoxEventArgs : DrawEventArgs
    {
        internal CalculateBoundingBoxEventArgs(DisplayPipeline display) : base(display) { }
        /// <summary>
        /// This stub drops the box; in Rhino it enlarges the extent the view keeps unclipped.
        /// </summary>
        public void IncludeBoundingBox(BoundingBox box) { }
    }

    public class DisplayPipeline
    {
        internal DisplayPipeline(RhinoViewport viewport) { Viewport = viewport; }
        public RhinoViewport Viewport { get; }

        /// <summary>The draw calls of the last redraw, in order (not part of RhinoCommon).</summary>
        public List<(string Method, string Geometry, Color Color, double Thickness)> DrawCalls { get; } = new();

        void Record(string method, object geometry, Color color, double thickness = 0) =>
            DrawCalls.Add((method, geometry?.GetType().Name, color, thickness));

        public void DrawBrepShaded(Brep brep, DisplayMaterial material) => Record(nameof(DrawBrepShaded), brep, material?.Diffuse ?? Color.Empty);
        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) => Record(nameof(DrawMeshShaded), mesh, material?.Diffuse ?? Color.Empty);
        public void DrawCurve(Curve curve, Color color, int thickness) => Record(nameof(DrawCurve), curve, color, thickness);
        public void DrawLine(Line line, Color color) => DrawLine(line, color, 1);
        public void DrawLine(Line line, Color color, int thickness) => Record(nameof(DrawLine), line, color, thickness);
        public void DrawPolyline(IEnumerable<Point3d> polyline, Color color, int thickness) => Record(nameof(DrawPolyline), polyline, color, thickness);
        public void DrawHatch(Hatch hatch, Color hatchColor, Color boundaryColor) => Record(nameof(DrawHatch), hatch, hatchColor);
        public void DrawGradientHatch(Hatch hatch, IEnumerable<ColorStop> stops, Point3d point1, Point3d point2, bool linearGradient, float repeat, float boundaryThickness, Color boundaryColor) =>
            Record(nameof(DrawGradientHatch), hatch, boundaryColor, boundaryThickness);
        public void DrawPointCloud(PointCloud cloud, float size, Color color) => Record(nameof(DrawPointCloud), cloud, color, size);
        public void DrawPoint(Point3d point, PointStyle style, float radius, Color color) => Record(nameof(DrawPoint), point, color, radius);
        public void DrawDot(TextDot dot, Color fillColor, Color textColor, Color borderColor) => Record(nameof(DrawDot), dot, fillColor);
        public void Draw3dText(string text, Color color, Plane textPlane, double height, string fontface) => Record(nameof(Draw3dText), text, color);
    }

    public class DisplayMaterial
    {
        public DisplayMaterial(Color diffuse) { Diffuse = diffuse; }
        public DisplayMaterial(DisplayMaterial other) { Diffuse = other.Diffuse; }
        public Color Diffuse { get; set; }
    }

    public struct ColorStop
    {
        public ColorStop(Color color, double t) { Color = color; Position = t; }
        public Color Color { get; set; }
        public double Position { get; set; }
    }

    public enum PointStyle { Simple = 0 }

    public class RhinoView
    {
        internal RhinoView(string name) { ActiveViewport = new RhinoViewport(name); DisplayPipeline = new DisplayPipeline(ActiveViewport); }
        public RhinoViewport ActiveViewport { get; }

        /// <summary>The pipeline of the last redraw, with its recorded draw calls.</summary>
        public DisplayPipeline DisplayPipeline { get; private set; }

        public void Redraw()
        {
            DisplayPipeline = new DisplayPipeline(ActiveViewport);
            DisplayConduit.DrawAll(DisplayPipeline);
        }
    }

    public class RhinoViewport
    {
        internal RhinoViewport(string name) { Name = name; }
        public string Name { get; }

        /// <summary>The box the viewport was last zoomed to (not part of RhinoCommon).</summary>
        public BoundingBox ZoomBox { get; private set; } = BoundingBox.Empty;
        /// <summary>
        /// This stub only stores the box; Rhino's viewport also moves its camera to frame it.
        /// </summary>
        public bool ZoomBoundingBox(BoundingBox box)
        {
            if (!box.IsValid) return false;
            ZoomBox = box;
            return true;
        }
    }
}
