/*
 * Named fill colour with a drawing order; DeepCopy builds a fresh instance from the same three
 * values.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Preview.Materials.Interfaces;

namespace DorvoTor.Geometry.Preview.Materials
{
    public class FillMaterial : IFillMaterial, IObjectName, IDeepCopyable<FillMaterial>
    {
        public string Name { get; set; }
        public Colour FillColor { get; set; }
        public int DrawingOrder { get; set; }

        public FillMaterial(string name, Colour fillColor, int drawingOrder)
        {
            Name = name;
            FillColor = fillColor;
            DrawingOrder = drawingOrder;
        }

        public FillMaterial DeepCopy()
        {
            // Colour is a struct and the name is an immutable string, so the copy shares nothing
            // that can change.
            return new FillMaterial(Name, FillColor, DrawingOrder);
        }
    }
}
