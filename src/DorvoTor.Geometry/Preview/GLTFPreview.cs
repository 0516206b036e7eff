/*
 * Holds a binary glTF model as base64 text together with a FillMaterial; Atts is not declared here
 * and comes from the ExportAttributesHandler base class.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Preview.Materials;


namespace DorvoTor.Geometry.Preview
{
    public class GLTFPreview : ExportAttributesHandler, IDeepCopyable<GLTFPreview>
    {
        public string GlbBase64 { get; set; }
        public FillMaterial Material { get; set; }
        public GLTFPreview(string glbBase64, FillMaterial material)
        {
            GlbBase64 = glbBase64;
            Material = material;
        }

        public GLTFPreview DeepCopy()
        {
            // The string can be handed over as is because .NET strings are immutable; only the
            // attribute dictionary gets new storage.
            return new GLTFPreview(GlbBase64, Material) { Atts = new Dictionary<string, object>(Atts) };
        }
    }
}
