/*
 * Draws a Line at a colour and integer thickness, keeping the Line struct and a NURBS copy of it
 * as base Geometry; reprojection rebuilds the line from its two reprojected end points.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.RhinoX.Extensions;
using Rhino.Display;
using Rhino.Geometry;
using System.Drawing;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class LinePreview_RH : PreviewBase_RH, IDeepCopyable<LinePreview_RH>
    {
        public Line Line { get; internal set; }
        public int Thickness { get; private set; } = 1;
        public StrokeMaterial? Material { get; set; }

       
        public LinePreview_RH(Line line, System.Drawing.Color color, int thickness, string name) : base(line.ToNurbsCurve(), name, color)
        {
            this.Line = line;
            this.Thickness = thickness;
            this.Material = new StrokeMaterial(name, color.ToColour(), thickness);
        }

        public LinePreview_RH(Line line, StrokeMaterial material) : base(line.ToNurbsCurve(), material.Name, material.StrokeColor.ToColor())
        {
            this.Line =  line;
            // The width is truncated, so a material width of 1.9 gives thickness 1.
            this.Thickness = (int)material.Width;
            this.Material = material;
        }

        public LinePreview_RH DeepCopy()
        {
            // The colour constructor rebuilds Material from Color, Thickness and Name, so the copy
            // does not share it.
            return new LinePreview_RH(new Line(Line.From, Line.To), Color, Thickness, Name);
        }

        internal override void Transform(Transform xform)
        {
            base.Transform(xform);
            // Line is a struct, so it is copied to a local, transformed and written back;
            // transforming it through the property would change only a temporary copy.
            var line = Line;
            line.Transform(xform);
            Line = line;
        }

        public override void Preview(DrawEventArgs e)
        {
            e.Display.DrawLine(Line, Color, Thickness);
        }

        public override void Reproject(Point3d currentCenter, Point3d trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            var (toCenter, back) = ReprojectionHelpers.GetTransformsToTrueCenterAndBack_Rhino(currentCenter, trueCenter, reprojectionDelegate);
            var projectOut = this.Line;
            projectOut.Transform(toCenter);
            // Only the two end points are reprojected, so the result is again a straight line
            // between them.
            var startPoint_reprojected = projectOut.From.Reproject(reprojectionDelegate);
            var endPoint_reprojected = projectOut.To.Reproject(reprojectionDelegate);
            var projectedLine = new Line(startPoint_reprojected, endPoint_reprojected);
            projectedLine.Transform(back);
            this.Line = projectedLine;
            // Geometry is replaced by a new NURBS curve so it matches the new Line.
            this.Geometry = projectedLine.ToNurbsCurve();
        }
    }
}
