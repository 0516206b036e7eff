/*
 * Constructor part of the partial class: it stores the point, material and attributes as given, so
 * the material and dictionary stay shared with the caller.
 */
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Preview
{
    public partial class Point3DPreview
    {
        public Point3DPreview(Point3D point3D, PointMaterial material, Dictionary<string, object> atts)
        {
            Point3D = point3D;
            Material = material;
            Atts = atts;
        }
    }
}
