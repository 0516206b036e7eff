/*
 * Wraps a Polyline2D with export attributes, built either from a preview or, for JSON reading,
 * from a polyline and an attribute source.
 */
using Newtonsoft.Json;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Preview;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Document.ExportObjects;

public class Polyline2DExport : ExportAttributesHandler,
                                IDeepCopyable<Polyline2DExport>
{
    public Polyline2D Pl2 { get; set; }

    public Polyline2DExport(Polyline2DPreview preview) : base(preview, preview.Material)
    {
        Pl2 = preview.Polyline2D;
    }

    [JsonConstructor]
    public Polyline2DExport(Polyline2D polyline2D, IObjectAttributes attributes) : base(attributes)
    {
        Pl2 = polyline2D;
    }

    /// <summary>
    /// The polyline is deep copied, so the copy holds its own polyline rather than the original's.
    /// </summary>
    public Polyline2DExport DeepCopy()
    {
        return new Polyline2DExport(Pl2.DeepCopy(), this);
    }
}
