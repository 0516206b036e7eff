/*
 * Wraps an extrusion with its attribute dictionary for export; when built from a preview, it also
 * records the preview's material name among its attributes.
 */
using DorvoTor.Geometry.Preview;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Primitives;
using Newtonsoft.Json;

namespace DorvoTor.Geometry.Document.ExportObjects;

public class ExtrusionExport : ExportAttributesHandler, IDeepCopyable<ExtrusionExport>
{
    public Extrusion Extrusion { get; set; }

    public ExtrusionExport(ExtrusionPreview preview) : base(preview, preview.Material)
    {
        this.Extrusion = preview.Extrusion;
    }

    [JsonConstructor]
    public ExtrusionExport(Extrusion extrusions, IObjectAttributes attributes) : base(attributes)
    {
        Extrusion = extrusions;
    }

    public ExtrusionExport DeepCopy()
    {
        // Passing this copies Atts into a new dictionary, but the values themselves stay shared.
        return new ExtrusionExport(this.Extrusion.DeepCopy(), this);
    }
}
