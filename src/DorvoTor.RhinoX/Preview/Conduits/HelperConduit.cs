/*
 * Draws a preview container's visible objects in Rhino viewports. CalculateBoundingBox adds their
 * combined box so the view does not clip them, and PreDrawObjects asks each visible item to draw
 * itself before document objects. The FPS counters are static and shared by every instance.
 */
using DorvoTor.RhinoX.Preview.Containers;
using DorvoTor.RhinoX.Preview.Interfaces;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;

namespace DorvoTor.RhinoX.Preview.Conduits;

public sealed class HelperConduit : DisplayConduit {
    public PreviewContainer_RH PreviewContainer { get; set; }

    public HelperConduit() {
        PreviewContainer = new();
        Enabled = true;
    }

    /// <summary>
    /// These hold the start of the current one-second FPS window and the number of frames counted
    /// within it.
    /// </summary>
    static DateTime _lastFrameTime = DateTime.Now;
    static int _frameCount = 0;

    protected override void CalculateBoundingBox(CalculateBoundingBoxEventArgs e) {
        BoundingBox boundingBox = BoundingBox.Empty;
        foreach (var displayable in PreviewContainer.GetDisplayableObjects()) {
            if (displayable.IsVisible) {
                boundingBox.Union(displayable.GetBoundingBox());
            }
        }
        base.CalculateBoundingBox(e);
        e.IncludeBoundingBox(boundingBox);
    }

    protected override void PreDrawObjects(DrawEventArgs e) {
        base.PreDrawObjects(e);
        foreach (var displayable in PreviewContainer.GetDisplayableObjects()) {
            if (displayable.IsVisible) {
                displayable.Preview(e);
            }
        }
    }

    /// <summary>
    /// Prints the average rate once at least a second has passed, then restarts the window. For
    /// example, 90 frames over 1.5 seconds prints "FPS: 60.00".
    /// </summary>
    static void DisplayFPS() {
        _frameCount++;
        var now = DateTime.Now;
        var elapsed = (now - _lastFrameTime).TotalSeconds;
        if (elapsed >= 1.0) {
            var fps = _frameCount / elapsed;
            RhinoApp.WriteLine($"FPS: {fps:F2}");
            _lastFrameTime = now;
            _frameCount = 0;
        }
    }
}
