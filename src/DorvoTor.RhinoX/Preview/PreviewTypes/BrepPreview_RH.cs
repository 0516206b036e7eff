/*
 * Wraps a Brep for shaded display, building a display material from the fill colour once at
 * construction and drawing it unchanged on each draw call.
 */
using Rhino.Geometry;
using DorvoTor.Common.Interfaces;
using Rhino.Display;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Preview.Materials;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class BrepPreview_RH : PreviewBase_RH, IDeepCopyable<BrepPreview_RH>
    {
        public FillMaterial? Material { get; private set; }
        public DisplayMaterial? DisplayMaterial { get; private set; }
        public Brep Brep { get; private set; }
        public BrepPreview_RH(Brep brep, FillMaterial material) : base(brep, material.Name, material.FillColor.ToColor())
        {
            Brep = brep;
            Material = material;
            DisplayMaterial = new DisplayMaterial(material.FillColor.ToColor());
        }

        public BrepPreview_RH DeepCopy()
        {
            // The brep is duplicated, but the original and the copy share the same FillMaterial
            // object.
            return new BrepPreview_RH(Brep.DuplicateBrep(), Material);
        }
        public override void Preview(DrawEventArgs e)
        {
            e.Display.DrawBrepShaded(this.Brep, DisplayMaterial);
        }

        public override void Reproject(Point3d currentCenter, Point3d trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            // Reprojection is refused, so any caller reprojecting a mix of previews gets
            // NotSupportedException at the first brep.
            throw new NotSupportedException();
        }


    }
}
