/*
 * Draws a Rhino curve in a fixed colour and integer thickness, and can reproject it by moving it
 * to a true centre, applying a reprojection delegate, and moving the result back.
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
    public class CurvePreview_RH : PreviewBase_RH, IDeepCopyable<CurvePreview_RH>
    {
        public Curve Curve { get; set; }
        public int Thickness { get; }
        public StrokeMaterial Stroke { get; set; }

        public CurvePreview_RH(Curve curve, System.Drawing.Color color, int width, string name) : base(curve, name, color)
        {
            this.Curve = curve;
            this.Thickness = width;
            this.Stroke = new StrokeMaterial(name, color.ToColour(), width);
        }

        public CurvePreview_RH(Curve curve, StrokeMaterial material) : base(curve, material.Name, material.StrokeColor.ToColor())
        {
            this.Curve = curve;
            // The material width is truncated to an int, so a width of 2.7 draws with thickness 2.
            this.Thickness = (int)material.Width;
            this.Stroke = material;
        }

        public CurvePreview_RH DeepCopy()
        {
            // Goes through the colour constructor, so the copy's Stroke is rebuilt from Color,
            // Thickness and Name rather than shared.
            return new CurvePreview_RH(this.Curve.DuplicateCurve(), this.Color, this.Thickness, this.Name);
        }

        public override void Preview(DrawEventArgs e)
        {
            e.Display.DrawCurve(this.Curve, this.Color, this.Thickness);
        }

        public override void Reproject(Point3d currentCenter, Point3d trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            var (toCenter, back) = ReprojectionHelpers.GetTransformsToTrueCenterAndBack_Rhino(currentCenter, trueCenter, reprojectionDelegate);

            // Moves the current curve object in place before reprojecting; Reproject returns a new
            // curve, which is moved back and then replaces both Curve and Geometry so the two stay
            // the same object.
            Curve.Transform(toCenter);
            var reprojectedCurve = this.Curve.Reproject(reprojectionDelegate);
            reprojectedCurve.Transform(back);
            this.Curve = reprojectedCurve;
            this.Geometry = reprojectedCurve;
        }
    }
}
