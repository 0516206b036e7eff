/*
 * Shows a Rhino mesh shaded with a DisplayMaterial, and reprojects it in place by moving it to the
 * true centre, reprojecting it about that centre, and moving it back.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.RhinoX.Converters;
using DorvoTor.RhinoX.Extensions;
using Rhino.Display;
using Rhino.Geometry;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class MeshPreview_RH : PreviewBase_RH, IDeepCopyable<MeshPreview_RH>
    {
        public Mesh Mesh { get; private set; }
        public DisplayMaterial? DisplayMaterial { get; set; }
        public FillMaterial? Fill { get; set; }

        public MeshPreview_RH(Mesh mesh, DisplayMaterial material, string name) : base(mesh, name, material.Diffuse)
        {
            this.Mesh = mesh;
            this.DisplayMaterial = material;
            this.Fill = new FillMaterial(name, Color.ToColour(), 0);
        }

        public MeshPreview_RH(Mesh mesh, FillMaterial fill) : base(mesh, fill.Name, fill.FillColor.ToColor())
        {
            this.Mesh = mesh;
            this.DisplayMaterial = new DisplayMaterial(Color);
            this.Fill = fill;
        }

        public MeshPreview_RH DeepCopy()
        {
            // The display material is copied, and the first constructor rebuilds Fill from the
            // colour and Name.
            return new MeshPreview_RH(this.Mesh.DuplicateMesh(), new DisplayMaterial(this.DisplayMaterial), this.Name);
        }

        public override void Preview(DrawEventArgs e)
        {
            // Draws the mesh as it currently is, so a Reproject shows up on the next draw.
            e.Display.DrawMeshShaded(Mesh, DisplayMaterial);
        }

        public override void Reproject(Point3d currentCenter, Point3d trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            var (toCenter, back) = ReprojectionHelpers.GetTransformsToTrueCenterAndBack_Rhino(currentCenter, trueCenter, reprojectionDelegate);
            // All three steps change the same mesh object in place, so Mesh is not reassigned,
            // unlike Curve and Line in the other previews.
            Mesh.Transform(toCenter);
            this.Mesh.Reproject(reprojectionDelegate, trueCenter.ToPoint3D());
            Mesh.Transform(back);
        }
    }
}
