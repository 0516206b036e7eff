using Newtonsoft.Json;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Document.ExportObjects;

public class PlaneExport : ExportAttributesHandler,
                           IDeepCopyable<PlaneExport>
{
    public Plane3D Plane { get; set; }

    public PlaneExport(Plane3D    point3DPreview,
                       string     name,
                       IObjectAttributes attributes)
        : base(attributes)
    {
        Atts = new(Atts) { { "Name", name } };
        Plane = point3DPreview;
    }

    [JsonConstructor]
    public PlaneExport(Plane3D plane,
                       IObjectAttributes attributes)
        : base(attributes)
    {
        Plane = plane;
    }

    public PlaneExport DeepCopy()
    {
        return new PlaneExport(Plane, this);
    }
}
