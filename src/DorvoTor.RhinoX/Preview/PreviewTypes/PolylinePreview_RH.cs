/*
 * Draws a polyline with a stroke's color and width. The base Geometry is a NURBS curve built from
 * the polyline, but drawing uses Polyline itself. Transform therefore moves both, and Reproject
 * rebuilds Geometry after it changes the vertices, so the bounding box and baking follow the drawn
 * shape.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.RhinoX.Extensions;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Linq;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class PolylinePreview_RH : PreviewBase_RH, IDeepCopyable<PolylinePreview_RH>
    {
        public Polyline Polyline { get; set; }
        public double Width { get; }
        public int WidthRhinoPreview { get; }
        public StrokeMaterial Stroke { get; set; }

        public PolylinePreview_RH(Polyline polyline, StrokeMaterial stroke) : base(polyline.ToNurbsCurve(), stroke.Name, stroke.StrokeColor.ToColor())
        {
            Polyline = polyline;
            Width = stroke.Width;
            // Rhino takes an integer thickness here. The width is truncated and then held at no
            // less than 1, so 2.7 draws as 2 and 0.4 draws as 1.
            WidthRhinoPreview = Math.Max((int)Width, 1);
            Stroke = stroke;
        }
        public PolylinePreview_RH DeepCopy()
        {
            return new PolylinePreview_RH(Polyline.Duplicate(), Stroke);
        }

        internal override void Transform(Transform xform)
        {
            base.Transform(xform);
            Polyline.Transform(xform);
        }

        public override void Preview(DrawEventArgs e)
        {
            e.Display.DrawPolyline(Polyline, Color, WidthRhinoPreview);
        }

        public override void Reproject(Point3d currentCenter, Point3d trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            // This applies the helper's first transform, reprojects each vertex through the
            // delegate, and then applies the second transform. Geometry is regenerated last so it
            // matches the new vertices.
            var transforms = ReprojectionHelpers.GetTransformsToTrueCenterAndBack_Rhino(currentCenter, trueCenter, reprojectionDelegate);
            Polyline.Transform(transforms.Item1);
            Polyline = new Polyline(this.Polyline.Select(o => o.Reproject(reprojectionDelegate)));
            Polyline.Transform(transforms.Item2);
            Geometry = Polyline.ToNurbsCurve();
        }
    }
}
