/*
 * Draws text as 3D text in the preview color. It also keeps a second copy laid flat on a world-XY
 * plane at the same origin, which is drawn only in the viewport named "Top". When the preview is
 * built from a string, the base Geometry is a unit circle on the text plane. In that case the
 * bounding box and baking work from the circle and not from the text. When it is built from
 * existing entities, the text itself is the Geometry. Transform keeps the text, its top copy and
 * Geometry moving together. TextHeight stays -1 when the preview is built from entities.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.RhinoX.Extensions;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using System;
using Color = System.Drawing.Color;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class TextPreview_RH : PreviewBase_RH, IDeepCopyable<TextPreview_RH>
    {
        new public TextEntity TextEntity { get; set; }
        public TextEntity TopViewTextEntity { get; private set; }
        public TextMaterial TextMaterial { get; private set; }
        public float TextHeight { get; set; } = -1;

        public TextPreview_RH(string text, Plane plane, Color color, float size, string name)
            : base(new Circle(plane, 1).ToNurbsCurve(), name, color)
        {
            TextHeight = size;
            TextEntity = TextEntity.Create(text, plane, new DimensionStyle(), false, 0, 0);
            TextEntity.TextHeight = size;
            TextEntity.DimensionScale = 1;
            TextEntity.SetBold(false);
            TextEntity.SetItalic(false);
            TextEntity.Font = new Font("Arial");
            TextEntity.TextOrientation = TextOrientation.InPlane;
            TextMaterial = new TextMaterial(name, color.ToColour(), "Arial", 0);
            TextEntity.Justification = TextJustification.Center;
            // This must run after every TextEntity setting, because the top copy duplicates the
            // entity as it stands at this point.
            SetTopViewText(plane);
        }

        public TextPreview_RH(string text, Plane plane, Color color, float size, bool isBold, bool isItalic, string font, TextHorizontalAlignment horizontalAlignment, string name)
            : base(new Circle(plane, 1).ToNurbsCurve(), name, color)
        {
            TextHeight = size;
            TextEntity = TextEntity.Create(text, plane, new DimensionStyle(), false, 100, 0);
            TextEntity.TextHeight = size;
            TextEntity.DimensionScale = 1;
            TextEntity.SetBold(isBold);
            TextEntity.SetItalic(isItalic);
            TextEntity.Font = new Font(font);
            TextEntity.TextHorizontalAlignment = horizontalAlignment;
            TextMaterial = new TextMaterial(name, color.ToColour(), font, 0);
            SetTopViewText(plane);

        }

        public TextPreview_RH(TextEntity text, TextEntity topText, Color color, string name) : base(text, name, color)
        {
            TextEntity = text;
            TopViewTextEntity = topText;
            // Color has already been set by the base constructor. The font name is taken from the
            // entity's own font family.
            TextMaterial = new TextMaterial(name, Color.ToColour(), text.Font.FamilyName, 0);
        }

        private void SetTopViewText(Plane plane)
        {
            TopViewTextEntity = (TextEntity)TextEntity.Duplicate();
            var planeTop = Plane.WorldXY;
            // This shifts world XY so that its origin sits on the text plane's origin. For
            // example, origin (5,2,8) gives a horizontal plane at z 8 centred over (5,2).
            planeTop.Translate(plane.Origin - Point3d.Origin);
            TopViewTextEntity.Plane = planeTop;
        }

        public TextPreview_RH DeepCopy()
        {
            return new TextPreview_RH((TextEntity)TextEntity.Duplicate(), (TextEntity)TopViewTextEntity.Duplicate(), Color, Name);
        }

        internal override void Transform(Transform xform)
        {
            base.Transform(xform);
            // Only the entity constructor makes TextEntity the Geometry. Skipping it in that case
            // avoids transforming it twice.
            if (TextEntity != Geometry) TextEntity.Transform(xform);
            // The top copy can be null when the entity constructor received null, so the
            // null-conditional call skips it.
            TopViewTextEntity?.Transform(xform);
        }

        public override void Preview(DrawEventArgs e)
        {
            // The viewport is matched by its exact name, so any viewport with a different name
            // draws the text on its own plane.
            if (e.Display.Viewport.Name == "Top")
            {
                // Only the plane comes from the top copy. The text, height and font are read from
                // TextEntity, so changes to TextEntity show in both views.
                e.Display.Draw3dText(TextEntity.PlainText, Color, TopViewTextEntity.Plane, TextEntity.TextHeight, TextEntity.Font.FamilyName);
            }
            else
            {
                e.Display.Draw3dText(TextEntity.PlainText, Color, TextEntity.Plane, TextEntity.TextHeight, TextEntity.Font.FamilyName);
            }
        }

        public override void Reproject(Point3d currentCenter, Point3d trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            throw new NotSupportedException();
        }
    }
}
