/*
 * Wraps a mesh with its attribute dictionary for export; when built from a preview, it also
 * records the preview's material name.
 */
using DorvoTor.Geometry.Preview;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Primitives;
using Newtonsoft.Json;

namespace DorvoTor.Geometry.Document.ExportObjects;

public class MeshExport :  ExportAttributesHandler, IDeepCopyable<MeshExport>
{
    public Mesh Mesh { get; set; }

    public MeshExport(MeshPreview preview) : base(preview, preview.Material)
    {
        this.Mesh = preview.Mesh;
    }
    
    [JsonConstructor]
    public MeshExport(Mesh mesh, IObjectAttributes attributes) : base(attributes)
    {
        this.Mesh = mesh;
    }

    public MeshExport DeepCopy()
    {
        // Mesh is deep-copied; Atts gets a new dictionary whose values stay shared.
        return new MeshExport(Mesh.DeepCopy(), this);
    }
}
