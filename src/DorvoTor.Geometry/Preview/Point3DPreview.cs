/*
 * Wraps a Point3D with a PointMaterial and attributes; both constructors forward to a
 * three-argument constructor with an empty attribute dictionary.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Preview
{
    public partial class Point3DPreview : IObjectAttributes, IDeepCopyable<Point3DPreview>
    {
        public Point3D Point3D { get; set; }
        public PointMaterial Material { get; set; }
        public Dictionary<string, object> Atts { get; set; }

        public Point3DPreview(Point3D point3D, PointMaterial material)
            : this(point3D, material, [])
        {

        }
        /// <summary>
        /// Creates the PointMaterial from name, radius, colour, style and drawing order, defaulting
        /// to a 0.005 square at order 0.
        /// </summary>
        public Point3DPreview(Point3D point3D, Colour color, string name, float radius = 0.005f, PointStyle pointStyle = PointStyle.Square, int drawingOrder = 0)
            : this(point3D, new PointMaterial(name, radius, color, pointStyle, drawingOrder), [])
        {

        }

        public Point3DPreview DeepCopy()
        {
            // Only the attribute dictionary is renewed; the point and the material are reused.
            return new Point3DPreview(Point3D, Material, new Dictionary<string, object>(Atts));
        }
    }
}
