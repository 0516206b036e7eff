/*
 * Wraps a Point2D with a PointMaterial and attributes; both constructors forward to a
 * three-argument constructor with an empty attribute dictionary.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Preview
{
    public partial class Point2DPreview : IObjectAttributes, IDeepCopyable<Point2DPreview>
    {
        public Point2D Point2D { get; set; }
        public PointMaterial Material { get; set; }
        public Dictionary<string, object> Atts { get; set; }

        public Point2DPreview(Point2D point2D, PointMaterial material)
            : this(point2D, material, [])
        {
            
        }

        /// <summary>
        /// Builds the PointMaterial from loose values; when left out, the radius is 0.005, the
        /// style is square and the drawing order is 0.
        /// </summary>
        public Point2DPreview(Point2D point2D, Colour color, string name, float radius = 0.005f, PointStyle pointStyle = PointStyle.Square, int drawingOrder = 0)
            : this(point2D, new PointMaterial(name, radius, color, pointStyle, drawingOrder), [])
        {
            
        }

        public Point2DPreview DeepCopy()
        {
            // Point2D and Material are passed as they are; only Atts gets a new dictionary.
            return new Point2DPreview(Point2D, Material, new Dictionary<string, object>(Atts));
        }
    }
}
