/*
 * Shows an Extrusion_RH through a render mesh cached in _displayGeometry. The mesh is rebuilt at
 * construction and after every Transform. Preview and PutToRhino both use that cached mesh, while
 * the bounding box comes from the extrusion itself.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.RhinoX.Extensions;
using DorvoTor.RhinoX.Preview.Interfaces;
using Rhino.Display;
using Rhino.Geometry;
using DorvoTor.RhinoX.Converters;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class ExtrusionPreview_RH : IRhinoDisplayable, IRhinoBakeable, IDeepCopyable<ExtrusionPreview_RH>
    {
        /// <summary>
        /// Cached mesh; it goes stale if Extrusion is changed through its own setters instead of
        /// through Transform.
        /// </summary>
        Mesh? _displayGeometry;
        public Extrusion_RH Extrusion { get; private set; }
        public DisplayMaterial? DisplayMaterial { get; set; }
        public FillMaterial Fill { get; set; }

        public string Name { get => this.Fill.Name;  }

        public bool IsVisible { get; set; } = true;

        public ExtrusionPreview_RH(Extrusion_RH extrusion, DisplayMaterial material, string name)
        {
            this.Extrusion = extrusion;
            this.DisplayMaterial = material;
            this.Fill = new FillMaterial(name, material.Diffuse.ToColour(), 0);
            SetRenderMesh();
        }

        public ExtrusionPreview_RH(Extrusion_RH extrusion, FillMaterial fill)
        {
            this.Extrusion = extrusion;
            this.DisplayMaterial = new DisplayMaterial(fill.FillColor.ToColor());
            this.Fill = fill;
            SetRenderMesh();
        }

        private void SetRenderMesh()
        {
            _displayGeometry = this.Extrusion.GetRenderMesh();
        }

        public ExtrusionPreview_RH DeepCopy()
        {
            // The copy goes through the DisplayMaterial constructor, so its Fill is rebuilt from
            // the copied material's diffuse colour and this Name, with 0 as the third argument.
            return new ExtrusionPreview_RH(this.Extrusion.DeepCopy(), new DisplayMaterial(this.DisplayMaterial), this.Name);
        }

        public BoundingBox GetBoundingBox()
        {
            return Extrusion.GetBoundingBox();
        }

        public void Preview(DrawEventArgs e)
        {
            e.Display.DrawMeshShaded(_displayGeometry, DisplayMaterial);
        }

        public void Transform(Transform xform)
        {
            Extrusion.Move(xform);
            // SetRenderMesh must follow Move; otherwise Preview and PutToRhino would keep using
            // the mesh at its old position.
            SetRenderMesh();
        }


        public void PutToRhino(string layerName)
        {
            Bakery.PutToRhino(_displayGeometry, layerName, DisplayMaterial.Diffuse);
        }





    }
}
