/*
 * Draws a text dot with separate text, fill and border colors; fill and border default to
 * transparent. The constructors that take a dot pass that same dot to the base as Geometry. The
 * constructors that take text and a location build two separate dots, one for Geometry and one for
 * TextDot. Transform relies on this difference. The inherited Color is the text color, except in
 * the constructor that takes fill and border colors, where it is the fill color.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Converters;
using DorvoTor.RhinoX.Extensions;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Drawing;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class TextDotPreview_RH : PreviewBase_RH, IDeepCopyable<TextDotPreview_RH>
    {
        new public TextDot TextDot { get; private set; }
        public Color TextColor { get; set; } = Color.Black;
        public Color FillColor { get; set; } = Color.Transparent;
        public Color BorderColor { get; set; } = Color.Transparent;

        public TextDotPreview_RH(TextDot dot, Color textColor, string name) : base(dot, name, textColor)
        {
            TextDot = dot;
            TextColor = textColor;
        }

        public TextDotPreview_RH(TextDot dot, Color textColor, Color fillColor, Color borderColor, string name)
            : base(dot, name, fillColor)
        {
            TextDot = dot;
            TextColor = textColor;
            FillColor = fillColor;
            BorderColor = borderColor;
        }

        public TextDotPreview_RH(string text, Point3d location, Color textColor, string name, bool noBackground = true)
            : base(new TextDot(text, location), name, textColor)
        {
            TextDot = new TextDot(text, location);
            TextColor = textColor;
            BorderColor = textColor;
            // When noBackground is true, its default, the fill stays transparent; when it is
            // false, the fill is white. In this constructor the border always takes the text
            // color.
            if (!noBackground)
            {
                FillColor = Color.White;
            }
        }
        public TextDotPreview_RH(string text, Point3d location, Color textColor, Color fillColor, string name)
            : base(new TextDot(text, location), name, textColor)
        {
            TextDot = new TextDot(text, location);
            TextColor = textColor;
            FillColor = fillColor;
            BorderColor = textColor;
        }

        public TextDotPreview_RH DeepCopy()
        {
            // The inherited Color is passed in as the text color, and then all three display
            // colors are copied over. The copy's Color therefore equals the original's Color.
            return new TextDotPreview_RH((TextDot)TextDot.Duplicate(), Color, Name) { TextColor = TextColor, FillColor = FillColor, BorderColor = BorderColor };
        }

        internal override void Transform(Transform xform)
        {
            base.Transform(xform);
            // This is a reference comparison. When TextDot is the same object as Geometry, the
            // base call has already moved it, and moving it again would apply the transform twice.
            if (TextDot != Geometry) TextDot.Transform(xform);
        }

        public override void Preview(DrawEventArgs e)
        {
            e.Display.DrawDot(TextDot, FillColor, TextColor, BorderColor);
        }

        public override void Reproject(Point3d currentCenter, Point3d trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            throw new NotSupportedException();
        }
    }
}
