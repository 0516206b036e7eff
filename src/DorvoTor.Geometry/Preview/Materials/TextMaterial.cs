/*
 * Named text colour, font name and drawing order. DeepCopy rebuilds it from the same values; the
 * font is an immutable string, so no property of the copy stays tied to the source.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Preview.Materials.Interfaces;

namespace DorvoTor.Geometry.Preview.Materials
{
    public class TextMaterial : ITextMaterial, IObjectName, IDeepCopyable<TextMaterial>
    {
        public string Name { get; set; }
        public Colour TextColor { get; set; }
        public string Font { get; set; }
        public int DrawingOrder { get; set; }

        public TextMaterial(string name, Colour color, string font, int drawingOrder)
        {
            Name = name;
            TextColor = color;
            Font = font;
            DrawingOrder = drawingOrder;
        }

        public TextMaterial DeepCopy()
        {
            return new TextMaterial(Name, TextColor, Font, DrawingOrder);
        }
    }
}
