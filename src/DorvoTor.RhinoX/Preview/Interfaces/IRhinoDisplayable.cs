/*
 * Adds a name, visibility flag, bounding box and draw-event preview to layer baking.
 */
using Rhino.DocObjects;
using Rhino.Geometry;

namespace DorvoTor.RhinoX.Preview.Interfaces
{
  public interface IRhinoDisplayable : IRhinoBakeable
  {
    string Name { get; }
    bool IsVisible { get; set; }
    BoundingBox GetBoundingBox();
    void Preview(Rhino.Display.DrawEventArgs e);
  }
}
