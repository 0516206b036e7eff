/*
 * Wraps a Plane3D with export attributes; DeepCopy passes the object itself as the attribute
 * source for the copy.
 */
using Newtonsoft.Json;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Document.ExportObjects;

public class PlaneExport : ExportAttributesHandler,
                           IDeepCopyable<PlaneExport>
{
    public Plane3D Plane { get; set; }

    public PlaneExport(Plane3D    plane,
                       string     name,
                       IObjectAttributes attributes)
        : base(attributes)
    {
        // Replaces Atts with a new collection built from it plus a Name entry, leaving the earlier
        // collection unmodified.
        Atts = new(Atts) { { "Name", name } };
        Plane = plane;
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
