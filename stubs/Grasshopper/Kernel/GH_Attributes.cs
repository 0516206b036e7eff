// Stand-in for Grasshopper: attributes lay out and paint an object on the canvas; without a canvas the base does nothing.
using System.Drawing;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel;

public abstract class GH_Attributes<T> : IGH_Attributes where T : class, IGH_DocumentObject
{
    protected GH_Attributes(T owner) => Owner = owner;

    public T Owner { get; }
    public RectangleF Bounds { get; set; }
    public bool Selected { get; set; }

    protected virtual void Layout() { }

    protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel) { }
}
