/*
 * Specialises the hatch preview to draw a gradient between Point1 and Point2 from a list of colour
 * stops, with a boundary of given thickness. The base fill and boundary colours are both set from
 * boundaryColor, and the name is always "Hatches2D".
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.RhinoX.Extensions;
using Rhino.Display;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Drawing;
using System.Transactions;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class GradientHatchPreview_RH : HatchPreview_RH, IDeepCopyable<GradientHatchPreview_RH>
    {
        public IEnumerable<ColorStop> ColorStops { get; internal set; }

        public Point3d Point1 { get; internal set; }

        public Point3d Point2 { get; internal set; }

        public bool IsLinear { get; internal set; }

        public float Repeat { get; internal set; }

        public float BoundaryThickness { get; internal set; }


        public GradientHatchPreview_RH(Hatch hatch, IEnumerable<ColorStop> stops, Point3d pt1, Point3d pt2, bool isLinear, float repeat, float boundaryThickness, Color boundaryColor) : base(hatch, boundaryColor, boundaryColor, "Hatches2D")
        {
            Hatch = hatch;
            ColorStops = stops;
            Point1 = pt1;
            Point2 = pt2;
            IsLinear = isLinear;
            Repeat = repeat;
            BoundaryThickness = boundaryThickness;
            BoundaryColor = boundaryColor;
        }


        /// <summary>
        /// Hides rather than overrides the base DeepCopy, so a call through a HatchPreview_RH
        /// reference produces a plain hatch preview; the stops are copied into a new list.
        /// </summary>
        public new GradientHatchPreview_RH DeepCopy()
        {
            return new GradientHatchPreview_RH((Hatch)Hatch.Duplicate(), new List<ColorStop>(ColorStops), Point1, Point2, IsLinear, Repeat, BoundaryThickness, BoundaryColor);
        }

        public override void Preview(DrawEventArgs e)
        {
            // Draws with the gradient settings; the base Color plays no part in this drawing.
            e.Display.DrawGradientHatch(Hatch, ColorStops, Point1, Point2, IsLinear, Repeat, BoundaryThickness, BoundaryColor);
        }
    }
}
