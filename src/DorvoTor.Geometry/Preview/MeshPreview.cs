/*
 * Pairs a Mesh with a FillMaterial and an attribute dictionary for preview display.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Preview
{
    public class MeshPreview : IObjectAttributes, IDeepCopyable<MeshPreview>
    {
        public Mesh Mesh { get; set; }
        public FillMaterial Material { get; set; }
        public Dictionary<string, object> Atts { get; set; } = [];

        public MeshPreview(Mesh mesh, FillMaterial material)
        {
            Mesh = mesh;
            Material = material;
        }

        public MeshPreview DeepCopy()
        {
            // Only the mesh and the dictionary get new instances; the values inside Atts are the
            // same objects as in the source.
            return new MeshPreview(Mesh.DeepCopy(), Material) { Atts = new Dictionary<string, object>(Atts) };
        }
    }
}
