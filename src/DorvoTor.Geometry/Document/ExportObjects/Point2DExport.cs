/*
 * Wraps a Point2D with export attributes. It is built either from a preview, whose material goes
 * to the base constructor, or from a point and an attribute source; DeepCopy passes itself as that
 * source.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Preview;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Document.ExportObjects;

public class Point2DExport : ExportAttributesHandler,
                             IDeepCopyable<Point2DExport>
{
    public Point2D Pt2 { get; set; }

    public Point2DExport(Point2DPreview point2DPreview) : base(point2DPreview, point2DPreview.Material)
    {
        Pt2 = point2DPreview.Point2D;
    }

    public Point2DExport(Point2D point2D, IObjectAttributes material) : base(material)
    {
        Pt2 = point2D;
    }

    public Point2DExport DeepCopy()
    {
        return new Point2DExport(Pt2, this);
    }
}
