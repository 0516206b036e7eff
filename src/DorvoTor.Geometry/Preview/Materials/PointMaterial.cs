/*
 * Named point look: radius, colour, marker style and drawing order. DeepCopy builds a new instance
 * from the same values, and because Colour and PointStyle are value types, setting properties on
 * the copy leaves the source unchanged.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Preview.Materials.Interfaces;

namespace DorvoTor.Geometry.Preview.Materials
{
    public class PointMaterial : IPointMaterial, IObjectName, IDeepCopyable<PointMaterial>
    {
        public string Name { get; set; }
        public float PointRadius { get; set; }
        public Colour PointColor { get; set; }
        public PointStyle PointStyle { get; set; }
        public int DrawingOrder { get; set; }

        public PointMaterial(string name, float radius, Colour color, PointStyle style, int drawingOrder)
        {
            Name = name;
            PointRadius = radius;
            PointColor = color;
            PointStyle = style;
            DrawingOrder = drawingOrder;
        }

        public PointMaterial DeepCopy()
        {
            return new PointMaterial(Name, PointRadius, PointColor, PointStyle, DrawingOrder);
        }
    }
}
