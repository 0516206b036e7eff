/*
 * Lets an object hand back its preview geometry as a table.
 */
using DorvoTor.RhinoX.Preview.Containers;

namespace DorvoTor.RhinoX.Preview.Interfaces
{
  public interface IPreviewable
  {
    PreviewGeometryTable_RH GetPreview();
  }
}
