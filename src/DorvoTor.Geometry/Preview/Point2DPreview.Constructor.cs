/*
 * Constructor part of the partial class: it stores the point, material and attributes as given, so
 * the material and dictionary stay shared with the caller.
 */
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Preview
{
    public partial class Point2DPreview
    {
        public Point2DPreview(Point2D point2D, PointMaterial material, Dictionary<string, object> atts)
        {
            Point2D = point2D;
            Material = material;
            Atts = atts;
        }
    }
}
