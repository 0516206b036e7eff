// Stand-in for Grasshopper: a capsule shape drawn on the canvas; without a canvas nothing is painted.
using System.Drawing;

namespace Grasshopper.GUI.Canvas;

/// <summary>
/// Ignores its arguments and paints nothing, unlike Grasshopper.
/// </summary>
public class GH_Capsule : IDisposable
{
    public static GH_Capsule CreateTextCapsule(Rectangle box, Rectangle textbox, GH_Palette palette, string text, int radius, int highlight) => new();

    public void Render(Graphics G, bool selected, bool locked, bool hidden) { }

    public void Dispose() { }
}
