/*
 * Wraps a Point3D with export attributes. It is built either from a preview and its material, or
 * from a point and an attribute source through the constructor marked for JSON reading; DeepCopy
 * passes itself as that source.
 */
using Newtonsoft.Json;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Preview;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Document.ExportObjects;

public class Point3DExport : ExportAttributesHandler,
                             IDeepCopyable<Point3DExport>
{
    public Point3D Pt3 { get; set; }

    public Point3DExport(Point3DPreview point3DPreview) : base(point3DPreview, point3DPreview.Material)
    {
        Pt3 = point3DPreview.Point3D;
    }

    [JsonConstructor]
    public Point3DExport(Point3D point3D, IObjectAttributes material) : base(material)
    {
        Pt3 = point3D;
    }

    public Point3DExport DeepCopy()
    {
        return new Point3DExport(Pt3, this);
    }
}
