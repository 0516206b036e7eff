/*
 * Named line colour and width, with no drawing order of its own; DeepCopy rebuilds it from the
 * same three values, so setting properties on a copy leaves the source untouched.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Preview.Materials.Interfaces;

namespace DorvoTor.Geometry.Preview.Materials
{
    public class StrokeMaterial : ILineMaterial, IObjectName, IDeepCopyable<StrokeMaterial>
    {
        public string Name { get; set; }
        public Colour StrokeColor { get; set; }
        public float Width { get; set; }

        public StrokeMaterial(string name, Colour strokeColor, float width)
        {
            Name = name;
            StrokeColor = strokeColor;
            Width = width;
        }

        public StrokeMaterial DeepCopy()
        {
            return new StrokeMaterial(Name, StrokeColor, Width);
        }
    }
}
