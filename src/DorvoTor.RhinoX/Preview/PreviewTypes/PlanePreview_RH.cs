/*
 * Draws a plane in the viewport as three axis lines of length DisplaySize: X in red, Y in green
 * and Z in blue. The bounding box is a cube around the origin, so display clipping keeps the axes
 * visible. Baking passes the plane and DisplaySize to Bakery. DeepCopy goes through the copy
 * constructor, which carries over visibility and size.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.RhinoX.Extensions;
using DorvoTor.RhinoX.Preview.Interfaces;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class PlanePreview_RH : ExportAttributesHandler, IRhinoDisplayable, IRhinoBakeable, IDeepCopyable<PlanePreview_RH>
    {
        public Plane Plane { get; internal set; }
        public string Name { get; set; }
        public bool IsVisible { get; set; } = true;
        public double DisplaySize { get; set; } = 10;
        public PlanePreview_RH(Plane plane, string name)
        {
            Plane = plane;
            Name = name;
        }
        public PlanePreview_RH(PlanePreview_RH planePrev)
        {
            Plane = planePrev.Plane;
            Name = planePrev.Name;
            IsVisible = planePrev.IsVisible;
            DisplaySize = planePrev.DisplaySize;
        }
        public BoundingBox GetBoundingBox()
        {
            // The half-width is DisplaySize on every axis, so with unit-length axes each line
            // stays inside the cube whatever the plane's orientation. For example, origin (0,0,0)
            // and size 10 give the box (-10,-10,-10) to (10,10,10).
            var bboxCenterOffset = new Vector3d(DisplaySize, DisplaySize, DisplaySize);
            var bboxMin = Plane.Origin - bboxCenterOffset;
            var bboxMax = Plane.Origin + bboxCenterOffset;
            return new BoundingBox(bboxMin, bboxMax);
        }
        public void Preview(DrawEventArgs e)
        {
            e.Display.DrawLine(new Line(Plane.Origin, Plane.Origin + Plane.XAxis * DisplaySize), System.Drawing.Color.Red);
            e.Display.DrawLine(new Line(Plane.Origin, Plane.Origin + Plane.YAxis * DisplaySize), System.Drawing.Color.Green);
            e.Display.DrawLine(new Line(Plane.Origin, Plane.Origin + Plane.ZAxis * DisplaySize), System.Drawing.Color.Blue);

        }
        public PlanePreview_RH DeepCopy()
        {
            return new PlanePreview_RH(this);
        }

        public void PutToRhino(string layerName)
        {
            Bakery.PutToRhino(Plane, DisplaySize, layerName);
        }
    }

}
