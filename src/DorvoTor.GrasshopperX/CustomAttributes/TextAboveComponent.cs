/*
 * Draws a caption strip above a Grasshopper component. Layout places an 18-pixel-high strip 4
 * pixels above the component's bounds and stores it in ButtonBounds. Render then draws the stored
 * text there in a transparent capsule. Render relies on Layout having set ButtonBounds first.
 */
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using System.Drawing;

namespace DorvoTor.GrasshopperX.CustomAttributes
{
    public class TextAboveComponent : GH_ComponentAttributes
    {
        private readonly string _text;

        private Rectangle ButtonBounds { get; set; }

        public TextAboveComponent(GH_Component owner, string text) : base(owner)
        {
            _text = text;
        }

        protected override void Layout()
        {
            base.Layout();

            var rec0 = GH_Convert.ToRectangle(Bounds);

            var buttonHeight = 18;
            var margin = 4;

            var rec1 = rec0;
            // For example, bounds with Y 100 give a strip from Y 78 to 96, leaving the 4-pixel
            // gap.
            rec1.Y = rec1.Y - buttonHeight - margin;
            rec1.Height = buttonHeight;

            Bounds = rec0;
            ButtonBounds = rec1;
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);

            if (channel == GH_CanvasChannel.Wires)
            {
                var capsule = GH_Capsule.CreateTextCapsule(ButtonBounds, ButtonBounds, GH_Palette.Transparent, _text, 5, 0);
                capsule.Render(graphics, Selected, Owner.Locked, false);
                // A new capsule is created on every render pass, so it is disposed right after
                // drawing.
                capsule.Dispose();
            }
        }
    }
}
