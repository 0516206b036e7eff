/*
 * Draws a Rhino hatch in a fill colour and a boundary colour. The three constructors take a hatch,
 * a hatch with a fill material, or a polyline outline that is turned into a hatch, and Transform
 * keeps the hatch in step with the base geometry.
 */
using DorvoTor.Common;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.RhinoX.Extensions;
using Rhino.Display;
using Rhino.Geometry;
using System.Drawing;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class HatchPreview_RH : PreviewBase_RH, IDeepCopyable<HatchPreview_RH>
    {
        public Hatch Hatch { get; internal set;}
        public Color BoundaryColor { get; internal set; }
        public FillMaterial? Material { get; set; }

        public HatchPreview_RH(Hatch hatch, Color color, Color boundaryColor, string name) : base(hatch, name, color)
        {
            this.Hatch = hatch;
            this.BoundaryColor = boundaryColor;
            this.Material = new FillMaterial(name, Color.ToColour(), 0);
        }

        public HatchPreview_RH(Hatch hatch, FillMaterial material) : base(hatch, material.Name, material.FillColor.ToColor())
        {
            this.Hatch = hatch;
            this.BoundaryColor = material.FillColor.ToColor();
            this.Material = material;
        }

        public HatchPreview_RH(Polyline outer, FillMaterial material) : base(outer.ToNurbsCurve(), material.Name, material.FillColor.ToColor())
        {
            // Uses pattern index 0, rotation 0 and scale 1, and keeps only the first hatch
            // returned; the base Geometry here is the outline curve, not this hatch.
            this.Hatch = Hatch.Create(outer.ToPolylineCurve(), 0, 0.0, 1, Constants.PRECISE_TOLERANCE)[0];
            this.BoundaryColor = material.FillColor.ToColor();
            this.Material = material;
        }

        public HatchPreview_RH DeepCopy()
        {
            // Goes through the colour constructor, so Material is rebuilt from Color and Name
            // rather than shared.
            return new HatchPreview_RH((Hatch)this.Hatch.Duplicate(), this.Color, this.BoundaryColor, this.Name);
        }

        internal override void Transform(Transform xform)
        {
            base.Transform(xform);
            // Reference comparison: the hatch is transformed here only when it is a different
            // object from Geometry, as it is after the polyline constructor.
            if (Hatch != Geometry) Hatch.Transform(xform);
        }

        public override void Preview(DrawEventArgs e)
        {
            e.Display.DrawHatch(this.Hatch, this.Color, this.BoundaryColor);
        }

        public override void Reproject(Point3d currentCenter, Point3d trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            throw new NotSupportedException();
        }
    }
}
