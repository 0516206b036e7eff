/*
 * Wraps a 2D hatch with its attribute dictionary for export; when built from a preview, it also
 * records the preview's material name.
 */
using DorvoTor.Geometry.Preview;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Primitives;
using Newtonsoft.Json;

namespace DorvoTor.Geometry.Document.ExportObjects;

public class Hatch2DExport : ExportAttributesHandler, IDeepCopyable<Hatch2DExport>
{
    public Hatch2D H2 { get; set; }

    public Hatch2DExport(Hatch2DPreview hatch2DPreview) : base(hatch2DPreview, hatch2DPreview.Material)
    {
        this.H2 = hatch2DPreview.Hatch2D;
    }
    
    [JsonConstructor]
    public Hatch2DExport(Hatch2D hatch2D, IObjectAttributes material) : base(material)
    {
        this.H2 = hatch2D;
    }

    public Hatch2DExport DeepCopy()
    {
        // The hatch is deep-copied, while Atts is copied into a new dictionary whose values are
        // shared.
        return new Hatch2DExport(this.H2.DeepCopy(), this);
    }
}
