/*
 * Holds a GLB model as a base64 string plus its attributes for export, taking the material name
 * from the preview when built from one.
 */
using DorvoTor.Geometry.Preview;
using DorvoTor.Common.Interfaces;
using Newtonsoft.Json;

namespace DorvoTor.Geometry.Document.ExportObjects;

public class GLTFExport :  ExportAttributesHandler, IDeepCopyable<GLTFExport>
{
    public string GlbBase64 { get; set; }
    
    public GLTFExport(GLTFPreview meshGLTFPreview) : base(meshGLTFPreview, meshGLTFPreview.Material)
    {
        this.GlbBase64 = meshGLTFPreview.GlbBase64;
    }


    [JsonConstructor]
    public GLTFExport(string glbBase64, IObjectAttributes material) : base(material)
    {
        this.GlbBase64 = glbBase64;
    }

    public GLTFExport DeepCopy()
    {
        // The string is reused as it is; only Atts is copied.
        return new GLTFExport(GlbBase64, this);
    }
}
