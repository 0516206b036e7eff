/*
 * Wraps a Polyline3D with export attributes, built either from a preview or, for JSON reading,
 * from a polyline and an attribute source.
 */
using Newtonsoft.Json;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Preview;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Document.ExportObjects;

public class Polyline3DExport : ExportAttributesHandler,
                                IDeepCopyable<Polyline3DExport>
{
    public Polyline3D Pl3 { get; set; }

    public Polyline3DExport(Polyline3DPreview preview) : base(preview, preview.Material)
    {
        Pl3 = preview.Polyline3D;
    }

    [JsonConstructor]
    public Polyline3DExport(Polyline3D polyline3D, IObjectAttributes attributes) : base(attributes)
    {
        Pl3 = polyline3D;
    }

    /// <summary>
    /// The polyline is deep copied, so the copy holds its own polyline rather than the original's.
    /// </summary>
    public Polyline3DExport DeepCopy()
    {
        return new Polyline3DExport(Pl3.DeepCopy(), this);
    }
}
