/*
 * Describes a prism as a 2D polyline lifted by Height and then placed by a stored Transformation.
 * Move composes new transforms onto that Transformation, and GetRenderMesh, GetTop and
 * GetBoundingBox each apply it on demand, so the polyline itself is never changed.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.RhinoX.Converters;
using DorvoTor.RhinoX.Primitives;
using Rhino.Geometry;
using System.Linq;
using System.Transactions;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class Extrusion_RH: IDeepCopyable<Extrusion_RH>
    {
        public Polyline2d Polyline { get; set; }
        public Vector3d Direction { get; set; }
        public double Height { get; set; }
        public bool IsCapped { get; set; }
        public Transform Transformation { get; set; } = Transform.Identity;
        

        public Extrusion_RH(Polyline2d path, double height, bool isCapped, Transform? transformation = null) 
        {
            this.Polyline = path;
            this.Height = height;
            this.IsCapped = isCapped;
            this.Transformation = transformation ?? this.Transformation;
        }

        public Extrusion_RH DeepCopy()
        {
            // Direction is not a constructor argument, so it is copied through the initializer.
            return new Extrusion_RH(this.Polyline.DeepCopy(), this.Height, this.IsCapped, this.Transformation) { Direction = this.Direction };
        }

        public Mesh GetRenderMesh()
        {
            //the Direction vector is ignored, for now atleast. Maybe it actually isn't needed;
            var nurbsCurve = this.Polyline.ToPolyline().ToNurbsCurve();
            // Builds a fresh Rhino extrusion on each call; the stored Transformation is applied to
            // it before meshing.
            var extrusion = Extrusion.Create(nurbsCurve, Height, IsCapped);
            extrusion.Transform(Transformation);
            Mesh[] extrusionMeshes = Mesh.CreateFromBrep(extrusion.ToBrep(), MeshingParameters.FastRenderMesh);
            // Combine the extrusionMeshes into a single Mesh
            var combinedMesh = new Mesh();
            // All meshes from the brep are appended into one, so callers get a single mesh to draw
            // or bake.
            foreach (var mesh in extrusionMeshes)
            {
                combinedMesh.Append(mesh);
            }

            return combinedMesh;
        }

        public Polyline GetTop()
        {
            var polyline = this.Polyline.ToPolyline();
            // The right-hand factor runs first: the outline is raised by Height, then
            // Transformation is applied.
            polyline.Transform(Transformation * Transform.Translation(Vector3d.ZAxis * Height));
            return polyline;
        }

        public BoundingBox GetBoundingBox()
        {
           // The base box spans z from -0.5 to 0.5; the union with the top outline's box adds the
           // raised end.
           var box = this.Polyline.GetBoundingBox();
            box.Transform(Transformation);
            box.Union(this.GetTop().BoundingBox);
            return box;
        }

        public void Move(Transform xform)
        {
            // Prepends xform, so it takes effect after what is already stored: with a stored
            // translation, moving by a rotation rotates the already translated shape.
            Transformation = xform * Transformation;
        }
    }
}
